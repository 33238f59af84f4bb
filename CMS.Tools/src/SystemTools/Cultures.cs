using System.Globalization;
using System.Linq;

namespace CMS.Tools.SystemTools
{
    public static class Cultures
    {
        /// <summary>
        /// The culture whose native name is given (e.g. "Deutsch" gives de), or null.
        /// </summary>
        public static CultureInfo GetCultureInfoFromNativeName(string nativeName) =>
            CultureInfo.GetCultures(CultureTypes.AllCultures).FirstOrDefault(x => x.NativeName == nativeName);
    }
}
