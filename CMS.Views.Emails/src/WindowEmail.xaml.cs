using CMS.ViewModels.Emails;
using ES.Tools.Core.MVVM;
using System.Windows;

namespace CMS.Views.Emails
{
    /// <summary>
    /// Writes and sends an e-mail. The window closes once the mail is sent, or when the view model
    /// asks to close; the caller learns from the dialog result whether the mail went out.
    /// </summary>
    public partial class WindowEmail : Window, IView
    {
        public WindowEmail()
        {
            InitializeComponent();
        }

        public IViewModel ViewModel
        {
            get { return this.DataContext as IViewModel; }
            set
            {
                this.DataContext = value;
                if (value is EmailViewModel viewModel)
                {
                    viewModel.MailSent += (sender, args) => this.DialogResult = true;
                    viewModel.CloseWindowRequested += (sender, args) => this.DialogResult = viewModel.IsSent;
                }
            }
        }
    }
}
