/*
 * Holds the value and caption of a circular progress indicator. Both are changed only through
 * SetProgress, which raises a change notification only when a value actually differs.
 */
using ES.Tools.Core.MVVM;

namespace CMS.ViewModels.General
{
    public class CircularProgressViewModel : ViewModel
    {
        private double _value;
        private string _text;

        /// <summary>
        /// The constructor sets the fields directly, so no change notification is raised for the
        /// initial values.
        /// </summary>
        public CircularProgressViewModel(double value, string text)
        {
            _value = value;
            _text = text;
        }

        public void SetProgress(double value)
        {
            this.Value = value;
        }

        /// <summary>
        /// Value is set before Text, and each raises its own notification only if it changed.
        /// </summary>
        public void SetProgress(double value, string text)
        {
            this.Value = value;
            this.Text = text;
        }

        public double Value
        {
            get { return _value; }
            private set
            {
                if (_value != value)
                {
                    _value = value;
                    this.OnPropertyChanged(nameof(Value));
                }
            }
        }

        public string Text
        {
            get { return _text; }
            private set
            {
                if (_text != value)
                {
                    _text = value;
                    this.OnPropertyChanged(nameof(Text));
                }
            }
        }
    }
}
