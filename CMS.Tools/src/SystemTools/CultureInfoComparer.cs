using System.Collections.Generic;
using System.Globalization;

namespace CMS.Tools.SystemTools
{
    /// <summary>
    /// Orders cultures by their display name, as the user reads it.
    /// </summary>
    public class CultureInfoComparer : IComparer<CultureInfo>
    {
        public int Compare(CultureInfo x, CultureInfo y) => string.Compare(x?.DisplayName, y?.DisplayName, CultureInfo.CurrentCulture, CompareOptions.None);
    }
}
