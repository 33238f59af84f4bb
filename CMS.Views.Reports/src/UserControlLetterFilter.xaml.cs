/*
 * Narrows a letters-sent report to a single letter chosen from a combo box, which starts on the
 * first letter supplied. Items that are not letters, or that are not equal to the chosen letter,
 * fail.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using System;
using CMS.Model;
using CMS.Controllers.Reports;

namespace CMS.Views.Reports
{
    /// <summary>
    /// Interaction logic for UserControlLetterFilter.xaml
    /// </summary>
    public partial class UserControlLetterFilter : UserControlFilter
    {
        public UserControlLetterFilter()
        {
            InitializeComponent();
        }

        public UserControlLetterFilter(List<ILetterFilterable> letters) : this()
        {
            comboBox.ItemsSource = letters;
            // An empty list leaves nothing selected, so every item then fails the filter.
            if(comboBox.Items.Count > 0)
            {
                comboBox.SelectedItem = comboBox.Items[0];
            }
        }

        public override bool PassesFilter<T>(T item)
        {

            if (!(item is ILetterFilterable))
                return false;
            ILetterFilterable letter = item as ILetterFilterable;
            // Compared with Equals on the whole object, unlike the other filters, which compare by
            // name.
            return comboBox.SelectedItem != null && (comboBox.SelectedItem as ILetterFilterable).Equals(letter);
        }

        public override IEnumerable<Tuple<ModuleType, ReportDataType>> ModuleDataTypes
        {
            get
            {
                return new Tuple<ModuleType, ReportDataType>[]
                {
                    Tuple.Create(ModuleType.LetterSent, ReportDataType.LettersSent)
                };
            }
        }
    }
}
