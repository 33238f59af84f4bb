/*
 * Extension methods that read the text of the first element with a given tag name under an
 * XmlElement, as a string or parsed into a nullable bool, Guid or int. Each returns null both when
 * no such element exists and when its text does not parse, so callers cannot tell those cases
 * apart.
 */
using System;
using System.Xml;

namespace CMS.Config.Helpers
{
    static class Extensions
    {
        public static string GetSubText(this XmlElement parent, string tagName)
        {
            // GetElementsByTagName searches all descendants in document order, not only direct
            // children, so a nested element with the same name can be the one read.
            XmlNodeList data = parent.GetElementsByTagName(tagName);
            return data.Count == 0 ? null : data[0].InnerText;
        }
        public static bool? GetSubBoolean(this XmlElement parent, string tagName)
        {
            XmlNodeList data = parent.GetElementsByTagName(tagName);
            if (data.Count>0)
            {
                bool erg;
                // bool.TryParse accepts only true or false in any letter case, so values such as 1
                // or yes give null.
                if (!bool.TryParse(data[0].InnerText, out erg))
                {
                    return null;
                }
                return erg;
            }
            return null;
        }
        public static Guid? GetSubGuid(this XmlElement parent, string tagName)
        {
            XmlNodeList data = parent.GetElementsByTagName(tagName);
            if (data.Count > 0)
            {
                Guid erg;
                if (!Guid.TryParse(data[0].InnerText, out erg))
                {
                    return null;
                }
                return erg;
            }
            return null;
        }
        public static int? GetSubInt(this XmlElement parent, string tagName)
        {
            XmlNodeList data = parent.GetElementsByTagName(tagName);
            if (data.Count > 0)
            {
                int erg;
                // Text outside the Int32 range or with decimals fails to parse and gives null.
                if (!int.TryParse(data[0].InnerText, out erg))
                {
                    return null;
                }
                return erg;
            }
            return null;
        }
    }
}
