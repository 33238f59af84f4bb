/*
 * Converts QCTreeViewSort values to localized display text and back for WPF bindings. Both
 * directions use the same two-entry table, built from the localized Phase and Trade resource
 * strings.
 */
#region Using

#region .NET
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Data;
#endregion

#region CMS
using CMS.ViewModels.QC;
#endregion

#endregion

namespace CMS.Views.QC.Converters
{
    /// <summary>
    /// Enum QCTreeViewSort <-> string
    /// </summary>
    [ValueConversion(typeof(QCTreeViewSort), typeof(string))]
    public class QCTreeViewSortConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A null value, or one whose text is empty, yields null so that the binding shows
            // nothing instead of attempting the cast.
            if (value == null || value.ToString() == "")
                return null;

            var val = (QCTreeViewSort)value;

            // The indexer throws KeyNotFoundException for any enum value outside the table's two
            // entries.
            return QCTreeViewSortText[val];
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var val = value as string;

            // Reverse lookup by exact text match: the string Phase + " / " + Trade maps back to
            // byPhaseAndTrade.
            foreach (var item in QCTreeViewSortText)
                if (item.Value == val)
                    return item.Key;

            // UnsetValue tells the binding that no result exists, so no value is written back to
            // the source.
            return DependencyProperty.UnsetValue;
        }

        public static Dictionary<QCTreeViewSort, string> QCTreeViewSortText
        {
            get
            {
                // A new dictionary is built on every get, so the text follows the current resource
                // culture, and each conversion call pays for one build.
                return new Dictionary<QCTreeViewSort, string>
                {
                    { QCTreeViewSort.byPhaseAndTrade, CMS.ResX.CMS.Phase + " / " + CMS.ResX.CMS.Trade },
                    { QCTreeViewSort.byTradeAndPhase, CMS.ResX.CMS.Trade + " / " + CMS.ResX.CMS.Phase }
                };
            }
        }
    }
}
