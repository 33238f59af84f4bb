// Stand-in for the FastReport .NET report engine (namespaces FastReport, FastReport.Export and
// FastReport.Export.Pdf). It has no engine: a report keeps its layout text, takes the data it is given
// and prepares without rendering, and the PDF export writes one blank page, so that the callers can
// save or mail a file that opens.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using FastReport.Export;

namespace FastReport
{
    public class Report : IDisposable
    {
        private string layout;

        /// <summary>
        /// The layout's thumbnail and dates; the stand-in reads no layout, so they stay empty.
        /// </summary>
        public ReportInfo ReportInfo { get; } = new ReportInfo();

        public void LoadFromString(string frx)
        {
            layout = frx;
        }

        /// <summary>
        /// Takes a data source under its name; the stand-in renders nothing, so it keeps none.
        /// </summary>
        public virtual void RegisterData(IEnumerable data, string name)
        {
        }

        /// <summary>
        /// True once a layout is loaded.
        /// </summary>
        public bool Prepare()
        {
            return layout != null;
        }

        /// <summary>
        /// Gets the layout; a report with none loaded gives an empty one.
        /// </summary>
        public string SaveToString()
        {
            return layout ?? "<Report />";
        }

        /// <summary>
        /// Opens the preview window; the stand-in has none and shows nothing.
        /// </summary>
        public void Show()
        {
        }

        /// <summary>
        /// Opens the designer on the layout; the stand-in has none, so the layout stays as it is.
        /// </summary>
        public void Design()
        {
        }

        public void Export(ExportBase export, string fileName)
        {
            using (var stream = File.Create(fileName))
            {
                Export(export, stream);
            }
        }

        public void Export(ExportBase export, Stream stream)
        {
            export.Export(this, stream);
        }

        public void Dispose()
        {
        }
    }

    public class ReportInfo
    {
        public Image Picture { get; }

        public DateTime? Created { get; }

        public DateTime? Modified { get; }
    }
}

namespace FastReport.Export
{
    public abstract class ExportBase : IDisposable
    {
        internal abstract void Export(Report report, Stream stream);

        public void Dispose()
        {
        }
    }
}

namespace FastReport.Export.Pdf
{
    public class PDFExport : ExportBase
    {
        /// <summary>
        /// Whether the exported file opens in its viewer afterwards; the stand-in never opens it.
        /// </summary>
        public bool AllowOpenAfter { get; set; }

        /// <summary>
        /// Writes a PDF with one blank A4 page.
        /// </summary>
        internal override void Export(Report report, Stream stream)
        {
            var objects = new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] >>"
            };
            var pdf = new StringBuilder("%PDF-1.4\n");
            var offsets = new List<int>();
            for (int i = 0; i < objects.Length; i++)
            {
                offsets.Add(pdf.Length);
                pdf.Append($"{i + 1} 0 obj\n{objects[i]}\nendobj\n");
            }
            int xref = pdf.Length;
            pdf.Append($"xref\n0 {objects.Length + 1}\n0000000000 65535 f \n");
            offsets.ForEach(offset => pdf.Append($"{offset:D10} 00000 n \n"));
            pdf.Append($"trailer\n<< /Size {objects.Length + 1} /Root 1 0 R >>\nstartxref\n{xref}\n%%EOF\n");
            var bytes = Encoding.ASCII.GetBytes(pdf.ToString());
            stream.Write(bytes, 0, bytes.Length);
        }
    }
}
