using System;

namespace CMS.Tools.General
{
    /// <summary>
    /// Reports how far a running operation is; a handler may stop it by setting
    /// <see cref="Cancel"/>.
    /// </summary>
    public class ProgressEventArgs : EventArgs
    {
        public ProgressEventArgs(double progress)
        {
            Progress = progress;
        }

        public double Progress { get; }

        public bool Cancel { get; set; }
    }
}
