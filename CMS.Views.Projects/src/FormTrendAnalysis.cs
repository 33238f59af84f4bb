using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ES.Tools.Core.MVVM;

using CMS.Model;
using CMS.ViewModels.Projects;

namespace CMS.Views.Projects
{
   /// <summary>
   /// The trend of a project's performance as a chart over its months: the performance reached by
   /// each month as a line, the performance of each month up to the one shown as bars, and the
   /// project's total amount as a dashed line.
   /// </summary>
   public class FormTrendAnalysis : Form, IView
   {
      private const int MarginLeft = 90;
      private const int MarginOther = 40;

      private TrendAnalysisViewModel viewModel;

      public FormTrendAnalysis()
      {
         Text = CMS.ResX.CMS.TrendAnalysis;
         ClientSize = new Size(800, 480);
         StartPosition = FormStartPosition.CenterParent;
         BackColor = Color.White;
         DoubleBuffered = true;
         ResizeRedraw = true;
      }

      public IViewModel ViewModel
      {
         set
         {
            viewModel = (TrendAnalysisViewModel)value;
            Text = CMS.ResX.CMS.TrendAnalysis + " - " + viewModel.ProjectName;
            Invalidate();
         }
      }

      System.Windows.Window IView.Owner { get; set; }

      public bool Topmost { get { return TopMost; } set { TopMost = value; } }

      /// <summary>
      /// The chart only shows; closing it gives no result.
      /// </summary>
      bool? IView.ShowDialog()
      {
         ShowDialog();
         return null;
      }

      protected override void OnPaint(PaintEventArgs e)
      {
         base.OnPaint(e);
         List<Performance> months = viewModel?.Performances;
         if (months == null || months.Count == 0)
            return;

         Graphics g = e.Graphics;
         var area = new Rectangle(MarginLeft, MarginOther, ClientSize.Width - MarginLeft - MarginOther, ClientSize.Height - 2 * MarginOther);
         decimal total = months.Last().TotalAmount ?? 0;
         decimal maximum = Math.Max(total, months.Max(x => Math.Max(x.PerformanceAmount, x.CurrentPerformance)));
         if (maximum <= 0)
            maximum = 1;
         float step = (float)area.Width / months.Count;
         Func<decimal, float> y = value => area.Bottom - (float)(value / maximum) * area.Height;

         g.DrawLine(Pens.Black, area.Left, area.Top, area.Left, area.Bottom);
         g.DrawLine(Pens.Black, area.Left, area.Bottom, area.Right, area.Bottom);
         g.DrawString(maximum.ToString("n0"), Font, Brushes.Black, 4, area.Top - Font.Height / 2);
         g.DrawString("0", Font, Brushes.Black, 4, area.Bottom - Font.Height / 2);

         // Bars: the performance of each month up to the month shown.
         foreach (Performance performance in viewModel.CurrentPerformances ?? new List<Performance>())
         {
            int index = months.FindIndex(x => x.ID == performance.ID);
            if (index < 0)
               continue;
            float top = y(Math.Max(performance.CurrentPerformance, 0));
            g.FillRectangle(Brushes.LightSteelBlue, area.Left + index * step + step / 4, top, step / 2, area.Bottom - top);
         }

         // Line: the performance reached by each month.
         PointF[] points = months.Select((x, index) => new PointF(area.Left + index * step + step / 2, y(x.PerformanceAmount))).ToArray();
         using (var pen = new Pen(Color.DarkRed, 2))
         {
            if (points.Length > 1)
               g.DrawLines(pen, points);
            foreach (PointF point in points)
               g.FillEllipse(Brushes.DarkRed, point.X - 3, point.Y - 3, 6, 6);
         }

         // Dashed line: the total amount of the project.
         using (var pen = new Pen(Color.Gray) { DashStyle = System.Drawing.Drawing2D.DashStyle.Dash })
         {
            g.DrawLine(pen, area.Left, y(total), area.Right, y(total));
         }

         for (int index = 0; index < months.Count; index++)
         {
            g.DrawString(months[index].PerformanceMonth.Month.ToString("MM/yy"), Font, Brushes.Black, area.Left + index * step + step / 2 - 14, area.Bottom + 4);
         }
      }
   }
}
