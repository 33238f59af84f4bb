// Stand-in for SpreadsheetLight: reads the worksheets and cells of an .xlsx workbook through the
// served ClosedXML package.
using System;
using System.Collections.Generic;
using System.Linq;
using ClosedXML.Excel;

namespace SpreadsheetLight
{
    public class SLDocument : IDisposable
    {
        private readonly XLWorkbook workbook;
        private IXLWorksheet worksheet;

        public SLDocument(string fileName)
        {
            workbook = new XLWorkbook(fileName);
            worksheet = workbook.Worksheets.First();
        }

        public List<string> GetWorksheetNames()
        {
            return workbook.Worksheets.Select(x => x.Name).ToList();
        }

        public bool SelectWorksheet(string worksheetName)
        {
            if (!workbook.TryGetWorksheet(worksheetName, out var selected))
            {
                return false;
            }
            worksheet = selected;
            return true;
        }

        public SLWorksheetStatistics GetWorksheetStatistics()
        {
            return new SLWorksheetStatistics
            {
                EndRowIndex = worksheet.LastRowUsed()?.RowNumber() ?? 0,
                EndColumnIndex = worksheet.LastColumnUsed()?.ColumnNumber() ?? 0
            };
        }

        /// <summary>
        /// The cell's value as text (a formula's last result); empty for an empty cell. Row and
        /// column count from 1.
        /// </summary>
        public string GetCellValueAsString(int rowIndex, int columnIndex)
        {
            return worksheet.Cell(rowIndex, columnIndex).GetString();
        }

        public void Dispose()
        {
            workbook.Dispose();
        }
    }

    /// <summary>
    /// The extent of a worksheet's data, counted from A1: the last row and column that hold a value.
    /// </summary>
    public class SLWorksheetStatistics
    {
        public int EndRowIndex { get; set; }

        public int EndColumnIndex { get; set; }
    }
}
