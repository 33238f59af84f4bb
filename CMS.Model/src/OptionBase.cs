using System;
using System.ComponentModel.DataAnnotations.Schema;
using System.Globalization;

namespace CMS.Model
{
    /// <summary>
    /// An entry of a list of options, named in each language the options are kept in.
    /// </summary>
    public abstract class OptionBase : IOption, ISortableItem, IComparable
    {
        public int ID { get; set; }

        public string NameDE { get; set; }

        public string NameEN { get; set; }

        public string NameES { get; set; }

        public string NameFR { get; set; }

        public string NameIT { get; set; }

        /// <summary>
        /// Gets or sets whether the entry is built in and can't be deleted.
        /// </summary>
        public bool Locked { get; set; }

        public int Order { get; set; }

        /// <summary>
        /// Gets the name in the language of the user interface, English for other languages.
        /// </summary>
        [NotMapped]
        public string Name
        {
            get
            {
                switch (CultureInfo.CurrentUICulture.TwoLetterISOLanguageName)
                {
                    case "de":
                        return NameDE;
                    case "es":
                        return NameES;
                    case "fr":
                        return NameFR;
                    case "it":
                        return NameIT;
                    default:
                        return NameEN;
                }
            }
        }

        /// <summary>
        /// Entries sort by name.
        /// </summary>
        public int CompareTo(object obj)
        {
            return string.Compare(Name, (obj as OptionBase)?.Name, StringComparison.CurrentCulture);
        }

        public override string ToString() => Name;
    }
}
