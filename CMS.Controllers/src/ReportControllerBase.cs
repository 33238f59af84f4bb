/*
 * Base for report controllers that hand data to FastReport. Subclasses declare their report data
 * types and override RegisterData. The helpers register item lists under the item type's name
 * after passing them through user-control filters. RegisterList first converts each item into a
 * report copy while raising progress events, and the Message and progress events let a caller
 * follow the work.
 */
using CMS.Controllers.Reports;
using CMS.Tools.General;
using CMS.Model;
using CMS.Model.Helpers;
using CMS.WPF;
using FastReport;
using Report = CMS.Model.Report;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CMS.Controllers
{
    public abstract class ReportControllerBase
    {
        public event EventHandler<MessageEventArgs>? Message;
        public event EventHandler? ProgressStart;
        public event EventHandler? ProgressEnd;
        public event EventHandler<ProgressEventArgs>? Progress;

        protected ReportControllerBase(IUserControlFilter[] filters)
        {
            Filters = filters;
        }

        public abstract ReportDataType[] ReportTypes { get; }

        public IUserControlFilter[] Filters
        {
            get;
            private set;
        }

        public virtual bool ProjectLogoRequired(ReportDataType dataType)
        {
            return false;
        }

        public virtual bool IsSingleItemDataType(ReportDataType dataType)
        {
            return dataType == ReportDataType.Single;
        }

        public virtual bool IsSerialLetterDataType(ReportDataType dataType)
        {
            return dataType == ReportDataType.SerialLetter;
        }

        public virtual void RegisterData(Report report, FastReport.Report fastReport)
        {
        }

        protected static void RegisterItem<T>(Report report, FastReport.Report fastReport, T item)
        {
            // Wraps the item in a one-element list with no filters, so the item is always
            // registered.
            RegisterItems(report, fastReport, new List<T> { item });
        }

        /// <summary>
        /// An item is kept when every filter either does not cover this report's module type and
        /// data type pair or passes the item. A filter covering only another module is therefore
        /// ignored, and a null or empty filter array keeps every item.
        /// </summary>
        protected static void RegisterItems<T>(Report report, FastReport.Report fastReport, IList<T> items, params IUserControlFilter[] filters)
        {
            List<T> theItems = new();
            var moduleType = ModuleTypeHelper.GetModuleType(report);
            var reportDataType = report.GetReportDataType();
            foreach(var item in items)
            {
                if (filters == null || filters.All(x => !x.ModuleDataTypes.Any(y => y.Item1 == moduleType && y.Item2 == reportDataType) || x.PassesFilter(item)))
                {
                    theItems.Add(item);
                }
            }
            var itemName = typeof(T).Name;
            // The data source name is T's simple type name, which the report definition has to
            // use.
            fastReport.RegisterData(theItems, itemName);
        }

        /// <summary>
        /// Registers the report's copy of each item through the filters, reporting the progress
        /// and keeping the window responsive every 25 items.
        /// </summary>
        protected void RegisterList<T, U>(Report report, FastReport.Report fastReport, List<T> items, Func<T, U> getDummy, params IUserControlFilter[] filters)
        {
            var dummies = new List<U>();
            OnProgressStart();
            for (var i = 0; i < items.Count; i++)
            {
                // Runs at i = 0, 25, 50 and so on, so the UI stays responsive during long
                // conversions.
                if (i % 25 == 0) ApplicationHelper.DoEvents();
                dummies.Add(getDummy(items[i]));
                // Progress is reported before counting the current item, so it runs from 0 to
                // (n-1)*100/n: four items give 0, 25, 50, 75. An empty list raises only
                // ProgressStart and ProgressEnd.
                OnProgress(i * 100.0 / items.Count);
            }
            OnProgressEnd();
            // Filtering happens after ProgressEnd, so it is not part of the reported progress.
            RegisterItems(report, fastReport, dummies, filters);
        }

        protected void OnMessage(string message)
        {
            Message?.Invoke(this, new MessageEventArgs(message));
        }

        protected void OnProgressStart()
        {
            ProgressStart?.Invoke(this, EventArgs.Empty);
        }

        protected void OnProgressEnd()
        {
            ProgressEnd?.Invoke(this, EventArgs.Empty);
        }

        protected void OnProgress(double progress)
        {
            Progress?.Invoke(this, new ProgressEventArgs(progress));
        }
    }

}
