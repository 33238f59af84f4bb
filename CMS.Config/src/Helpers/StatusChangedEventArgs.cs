/*
 * Carries one status message plus bold and line-break flags. All three are set once in the
 * constructor and are read-only afterwards.
 */
using System;

namespace CMS.Config.Helpers
{
    internal class StatusChangedEventArgs : EventArgs
    {
        public StatusChangedEventArgs(string status, bool bold, bool lineBreak)
        {
            Status = status;
            Bold = bold;
            LineBreak = lineBreak;
        }

        public string Status { get; private set; }

        public bool Bold { get; private set; }

        public bool LineBreak { get; private set; }
    }
}
