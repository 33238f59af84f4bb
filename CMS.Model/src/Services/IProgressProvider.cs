using System;

namespace CMS.Model
{
    /// <summary>
    /// The service that shows progress; the programs register <see cref="ProgressProvider"/>, the
    /// main window shows what it reports.
    /// </summary>
    public interface IProgressProvider
    {
        /// <summary>
        /// Raised when a progress starts, advances or ends.
        /// </summary>
        event EventHandler Changed;

        /// <summary>
        /// Gets the progress in percent.
        /// </summary>
        double Value { get; }

        /// <summary>
        /// Gets whether a progress is running.
        /// </summary>
        bool IsVisible { get; }

        void Start();

        void Report(double percent);

        void End();
    }
}
