/*
 * Holds the value and text of a progress display and an optional cancel command. A worker reports
 * through SetProgress and reads the returned flag to learn that the user asked to cancel.
 */
using ES.Tools.Core.MVVM;
using System;
using System.Windows.Input;

namespace CMS.ViewModels.General
{
  public class ProgressViewModel : ViewModel
  {
    private double _value;
    private string _text;

    public event EventHandler Cancelled;

    public ProgressViewModel(double value, string text, bool canCancel)
    {
      this._value = value;
      this._text = text;
      this.CanCancel = canCancel;
    }

    /// <summary>
    /// Returns Cancel so the calling loop can stop; the flag is never set back to false.
    /// </summary>
    public bool SetProgress(double value)
    {
      this.Value = value;
      return this.Cancel;
    }

    public bool SetProgress(double value, string text)
    {
      this.Value = value;
      this.Text = text;
      return this.Cancel;
    }

    public double Value
    {
      get => this._value;
      private set
      {
        // Only a changed value raises PropertyChanged, so repeated reports of the same value cause
        // no view update.
        if (this._value != value)
        {
          this._value = value;
          this.OnPropertyChanged("Value");
        }
      }
    }

    public string Text
    {
      get => this._text;
      private set
      {
        if (this._text != value)
        {
          this._text = value;
          this.OnPropertyChanged("Text");
        }
      }
    }

    public bool Cancel { get; private set; }
    public bool CanCancel { get; private set; }

    private ICommand cancelCommand;

    public ICommand CancelCommand
    {
      get
      {
        if (this.cancelCommand == null)
        {
          // Created on first read and reused afterwards; it can run only when the view model was
          // built with canCancel true.
          this.cancelCommand = new ActionCommand(param => { this.CancelCommandExecute(); }, (param) => { return this.CancelCommandCanExecute; });
        }

        return this.cancelCommand;
      }
    }

    private void CancelCommandExecute()
    {
      // The flag is set before Cancelled is raised, so handlers and later SetProgress calls both
      // see it as true.
      this.Cancel = true;
      this.Cancelled?.Invoke(this, EventArgs.Empty);
    }

    private bool CancelCommandCanExecute
    {
      get
      {
        return this.CanCancel;
      }
    }
  }
}
