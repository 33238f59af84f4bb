using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Xml.Linq;
using ClosedXML.Excel;

namespace CMS.Views.Helpers
{
    /// <summary>
    /// Data grid helpers of the module panels.
    /// </summary>
    public static class DataGridExtensions
    {
        /// <summary>
        /// Writes the rows the grid shows (filtered and sorted as shown), with the visible columns
        /// in their order on screen and each cell's text as the grid shows it, to the file. The
        /// extension chooses the format: .xlsx an Excel workbook, .xml one Row element per row
        /// with one Cell element per column, named by its Header attribute, anything else CSV
        /// separated by the culture's list separator.
        /// </summary>
        public static void Export(this DataGrid dataGrid, string fileName)
        {
            var columns = dataGrid.Columns.Where(x => x.Visibility == Visibility.Visible).OrderBy(x => x.DisplayIndex).ToList();
            var headers = columns.Select(x => x.Header?.ToString() ?? string.Empty).ToList();
            var rows = dataGrid.Items.Cast<object>()
                .Where(x => x != CollectionView.NewItemPlaceholder)
                .Select(item => columns.Select(x => x.OnCopyingCellClipboardContent(item)?.ToString() ?? string.Empty).ToList())
                .ToList();

            switch (Path.GetExtension(fileName).ToLowerInvariant())
            {
                case ".xlsx":
                    WriteWorkbook(fileName, headers, rows);
                    break;
                case ".xml":
                    new XElement("Export", rows.Select(row => new XElement("Row", row.Select((value, i) => new XElement("Cell", new XAttribute("Header", headers[i]), value))))).Save(fileName);
                    break;
                default:
                    var separator = CultureInfo.CurrentCulture.TextInfo.ListSeparator;
                    var lines = new[] { headers }.Concat(rows).Select(row => string.Join(separator, row.Select(x => "\"" + x.Replace("\"", "\"\"") + "\"")));
                    File.WriteAllLines(fileName, lines, Encoding.UTF8);
                    break;
            }
        }

        private static void WriteWorkbook(string fileName, List<string> headers, List<List<string>> rows)
        {
            using (var workbook = new XLWorkbook())
            {
                var sheet = workbook.Worksheets.Add("Export");
                for (var column = 0; column < headers.Count; column++)
                {
                    sheet.Cell(1, column + 1).Value = headers[column];
                    for (var row = 0; row < rows.Count; row++)
                    {
                        sheet.Cell(row + 2, column + 1).Value = rows[row][column];
                    }
                }

                workbook.SaveAs(fileName);
            }
        }
    }
}
