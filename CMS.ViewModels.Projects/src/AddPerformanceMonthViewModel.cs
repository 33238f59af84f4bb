/*
 * Supplies a month and year for a new performance month, defaulting to today's month and year.
 * Month names come from the current culture, and the selected name is turned back into a 1 to 12
 * number by its position in that list.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using ES.Tools.Core.MVVM;

namespace CMS.ViewModels.Projects
{
    public class AddPerformanceMonthViewModel : ViewModel
    {
        private string selectedMonth;

        public AddPerformanceMonthViewModel()
        {
            this.Months = new List<string> ();
            // GetMonthName takes 1 to 12, so the list holds twelve names in calendar order.
            for (int i = 1; i <= 12; i++)
            {
                this.Months.Add ( CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName ( i ) );
            }

            this.SelectedYear = DateTime.Now.Year;
            this.SelectedMonth = this.Months [ DateTime.Now.Month - 1 ];
        }

        public List<string> Months { get; }

        public string SelectedMonth
        {
            get { return selectedMonth; }
            set
            {
                // Rejects any name not in the list, null included, so SelectedMonth only ever
                // holds one of the twelve names.
                if (!Months.Contains ( value )) {
                    throw new NotSupportedException ( "Month not found," );
                }

                if (selectedMonth != value)
                {
                    selectedMonth = value;
                    OnPropertyChanged("SelectedMonth");
                }
            }
        }

        /// <summary>
        /// Position plus one, for example the third name gives 3; it falls back to 1 when no month
        /// is set.
        /// </summary>
        public int SelectedMonthNumber => !string.IsNullOrWhiteSpace ( SelectedMonth ) ? 
                Months.IndexOf ( SelectedMonth ) + 1 : 
                1;

        public int SelectedYear { get; set; }
    }
}
