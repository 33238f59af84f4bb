/*
 * A ribbon button with a checked state. A real change to IsChecked raises a property change and
 * then passes the new value to the delegate given at construction.
 */
using System;
using System.Windows.Input;

namespace CMS.ViewModels.Ribbon
{
    public class ToggleButtonDefinition : ButtonDefinition
    {
        private readonly Action<bool> _changeDelegate;

        private bool _isChecked;

        /// <summary>
        /// The string tooltip is always wrapped, so a null string still gives a TooltipDefinition
        /// with a null Text.
        /// </summary>
        public ToggleButtonDefinition(string header, ICommand command, Action<bool> changeDelegate, bool defaultValue,
            string iconID,
            RibbonItemSize size, string tooltip, int weight = 0)
            : this(header, command, changeDelegate, defaultValue, iconID, size, new TooltipDefinition(header, tooltip), weight)
        { }

        public ToggleButtonDefinition(string header, ICommand command, Action<bool> changeDelegate, bool defaultValue,
            string iconID,
            RibbonItemSize size, TooltipDefinition tooltip = null, int priority = 0)
            : base(header, command, iconID, size, tooltip, priority)
        {
            // The default is stored directly, so neither the notification nor the delegate fires
            // for the initial value.
            _isChecked = defaultValue;

            _changeDelegate = changeDelegate;
        }

        public bool IsChecked
        {
            get => _isChecked;

            set
            {
                // Setting the current value again does nothing. On a change, listeners see the new
                // value before the delegate runs, and the delegate must be non-null for the change
                // to complete.
                if (_isChecked != value)
                {
                    _isChecked = value;

                    OnPropertyChanged(nameof(IsChecked));

                    _changeDelegate.Invoke(_isChecked);
                }
            }
        }
    }
}
