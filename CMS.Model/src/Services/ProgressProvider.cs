/*
 * Holds one progress value and whether it is shown. Start resets it to 0 and shows it, Report sets
 * it, and End hides it; each raises Changed so that listeners read Value and IsVisible again.
 */
using System;

namespace CMS.Model
{
    /// <summary>
    /// The progress of the program.
    /// </summary>
    public class ProgressProvider : IProgressProvider
    {
        public event EventHandler Changed;

        public double Value { get; private set; }

        public bool IsVisible { get; private set; }

        public void Start()
        {
            Value = 0;
            IsVisible = true;
            Changed?.Invoke(this, EventArgs.Empty);
        }

        public void Report(double percent)
        {
            Value = percent;
            Changed?.Invoke(this, EventArgs.Empty);
        }

        public void End()
        {
            IsVisible = false;
            Changed?.Invoke(this, EventArgs.Empty);
        }
    }
}
