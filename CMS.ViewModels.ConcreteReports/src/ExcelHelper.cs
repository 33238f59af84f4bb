/*
 * Reads every worksheet of a spreadsheet file into a dictionary of string grids keyed by sheet
 * name. On any exception it shows the message in an error box and returns null, so callers must
 * check for null; the dictionary can also come back empty.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using CMS.ResX;
using SpreadsheetLight;

namespace CMS.ViewModels.ConcreteReports
{
    public static class ExcelHelper
    {
        public static Dictionary<string, string[,]> Load(string filePath)
        {
            try
            {
                var result = new Dictionary<string, string[,]>();
                using (SLDocument sl = new SLDocument(filePath))
                {
                    foreach (var name in sl.GetWorksheetNames())
                    {
                        var selected = sl.SelectWorksheet(name);
                        if (selected)
                        {
                            var stats = sl.GetWorksheetStatistics();
                            // The grid spans from A1 to the last used row and column, so leading
                            // empty rows and columns are kept as null entries; Math.Max guards
                            // against a negative end index.
                            int rowCount = Math.Max(0, stats.EndRowIndex);
                            int colCount = Math.Max(0, stats.EndColumnIndex);
                            var array = new string[rowCount, colCount];
                            string key = name;
                            int counter = 1;
                            // Keys are made unique by appending a counter; for example, if "Sheet"
                            // is already taken the key becomes "Sheet 1".
                            while (result.ContainsKey(key))
                            {
                                key = $"{key} {counter++}";
                            }
                            result.Add(key, array);

                            for (int row = 0; row < rowCount; row++)
                            {
                                for (int col = 0; col < colCount; col++)
                                {
                                    // SpreadsheetLight uses 1-based indexes, so array cell [0,0]
                                    // is read from row 1, column 1. Blank and whitespace-only
                                    // values stay null.
                                    var val = sl.GetCellValueAsString(row + 1, col + 1);
                                    if (!string.IsNullOrWhiteSpace(val))
                                    {
                                        array[row, col] = val;
                                    }
                                }
                            }
                        }
                    }
                    return result;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, CMS.ResX.CMS.Error, MessageBoxButton.OK, MessageBoxImage.Hand);
            }
            return null;
        }
    }
}
