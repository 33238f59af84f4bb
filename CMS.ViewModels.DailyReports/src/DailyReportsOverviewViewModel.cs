/*
 * Backs a daily-report overview for the current project. The constructor builds a
 * DailyReportsController for the session's project and user, reads both edit rights and loads the
 * daily reports once. OverviewItems turns those reports into rows per day, calendar week or month.
 * Each row counts workers across all companies, or only for SelectedCompany, and counts reports
 * with weather delay. TotalWorkers and TotalWeatherDelay sum over all loaded reports, and changing
 * SelectedCompany or SelectedInterval raises notifications so bound views read the computed
 * properties again.
 */
using CMS.Controllers;
using CMS.Controllers.DailyReports;
using CMS.Model;
using CMS.ViewModels.General;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace CMS.ViewModels.DailyReports {
    public class DailyReportsOverviewViewModel : ProjectViewModelBase<DailyReportsController> {
        public DailyReportsOverviewViewModel() : base(new DailyReportsController(UserSession.Instance.CurrentProjectID.Value, UserSession.Instance.UserName)) {
            CanEdit = manager.CanEdit();
            IsClient = manager.CanEditAsClient();
            // The properties below work on this list; only OverviewItems loads again, and only
            // while the list is still null.
            reports = manager.GetDailyReports(null);
        }
        public override ModuleType Module => ModuleType.DailyReports;

        public bool CanEdit { get; }
        public bool IsClient { get; }

        private List<Company> companies;
        public List<Company> Companies {
            get {
                if (companies == null) {
                    // Fetched on the first read and cached, so later reads return the same list.
                    companies = ((GeneralController)manager).GetCompanies(CurrentProjectID);
                }
                return companies;
            }
        }

        private Company selectedCompany;
        public Company SelectedCompany {
            get => selectedCompany;
            set {
                if (this.selectedCompany != value) {
                    this.selectedCompany = value;
                    OnPropertyChanged(() => SelectedCompany);
                    // OverviewItems and TotalWorkers depend on the company filter, so bound views
                    // are told to read them again; TotalWeatherDelay does not depend on it and is
                    // not raised.
                    OnPropertyChanged(() => OverviewItems);
                    OnPropertyChanged(() => TotalWorkers);
                }
            }
        }

        /// <summary>
        /// Every value of OverviewInterval, built as a new list on each read.
        /// </summary>
        public List<OverviewInterval> Intervals => Enum.GetValues(typeof(OverviewInterval)).Cast<OverviewInterval>().ToList();

        private OverviewInterval selectedInterval;
        public OverviewInterval SelectedInterval {
            get => selectedInterval;
            set {
                if (selectedInterval != value) {
                    selectedInterval = value;
                    OnPropertyChanged(() => SelectedInterval);
                    // Only the grouping changes; the totals stay the same, so they are not raised.
                    OnPropertyChanged(() => OverviewItems);
                }
            }
        }

        /// <summary>
        /// Loaded with this view model and never reloaded afterwards.
        /// </summary>
        private List<DailyReport> reports;

        public List<DailyReportOverviewItem> OverviewItems {
            get {
                // Rebuilt from reports on every read, so each change notification yields a fresh
                // list.
                List<DailyReportOverviewItem> items = new List<DailyReportOverviewItem>();
                if (reports == null) {
                    reports = manager.GetDailyReports(null);
                }
                // No reports gives null rather than an empty list, while an interval value not
                // handled by the switch gives an empty list.
                if (reports == null || reports.Count == 0) {
                    return null;
                } else {
                    var SelInt = SelectedInterval;
                    switch (SelInt) {
                        case OverviewInterval.Daily:
                            // One row per report in list order; Workers sums TotalWorkers of every
                            // worker entry, or only of entries whose Company equals
                            // SelectedCompany, and WeatherDelay is 1 or 0.
                            foreach (var report in reports) {
                                items.Add(new DailyReportOverviewItem() {
                                    Date = report.Day.ToShortDateString(),
                                    Workers = SelectedCompany == null ? report.Workers.Sum(x => x.TotalWorkers) : report.Workers.Where(x => x.Company == SelectedCompany).Sum(x => x.TotalWorkers),
                                    WeatherDelay = report.WeatherCausedDelay ? 1 : 0
                                });
                            }
                            break;
                        case OverviewInterval.Weekly:
                            DateTime minDate = reports.Min(x => x.Day);
                            DateTime maxDate = reports.Max(x => x.Day);

                            // Walks day by day from the earliest to the latest report day; days
                            // without a report add nothing, so weeks without reports get no row.
                            DateTime current = minDate;

                            // Week numbers follow the current culture's calendar, week rule and
                            // first day of week.
                            DateTimeFormatInfo dfi = DateTimeFormatInfo.CurrentInfo;

                            var currentWeekItem = new DailyReportOverviewItem() {
                                Date = $"KW {dfi.Calendar.GetWeekOfYear(minDate, dfi.CalendarWeekRule, dfi.FirstDayOfWeek)}",
                                Workers = 0,
                                WeatherDelay = 0
                            };

                            while (current <= maxDate) {
                                // Only the first report found for a day is counted.
                                var report = reports.FirstOrDefault(x => x.Day.Date == current);
                                if (report != null) {
                                    // Rows are matched by label text. A report in the same week
                                    // adds to the open row; otherwise the open row is stored and a
                                    // new one starts with this report's values. Example: 5 and 3
                                    // workers on two days of KW 10, then 4 in KW 11, give KW 10
                                    // with 8 and KW 11 with 4.
                                    if ($"KW {dfi.Calendar.GetWeekOfYear(report.Day, dfi.CalendarWeekRule, dfi.FirstDayOfWeek)}" == currentWeekItem.Date) {
                                        currentWeekItem.Workers += SelectedCompany == null ? report.Workers.Sum(x => x.TotalWorkers) : report.Workers.Where(x => x.Company == SelectedCompany).Sum(x => x.TotalWorkers);
                                        currentWeekItem.WeatherDelay += report.WeatherCausedDelay ? 1 : 0;
                                    } else {
                                        items.Add(currentWeekItem);
                                        currentWeekItem = new DailyReportOverviewItem() {
                                            Date = $"KW {dfi.Calendar.GetWeekOfYear(current, dfi.CalendarWeekRule, dfi.FirstDayOfWeek)}",
                                            Workers = SelectedCompany == null ? report.Workers.Sum(x => x.TotalWorkers) : report.Workers.Where(x => x.Company == SelectedCompany).Sum(x => x.TotalWorkers),
                                            WeatherDelay = report.WeatherCausedDelay ? 1 : 0
                                        };
                                    }
                                    
                                }
                                current = current.AddDays(1);
                            }
                            // The last open row is added only here, after the walk ends.
                            items.Add(currentWeekItem);
                            break;
                        case OverviewInterval.Monthly:
                            DateTime minDateM = reports.Min(x => x.Day);
                            DateTime maxDateM = reports.Max(x => x.Day);

                            var currentM = minDateM;

                            // Same walk as the weekly case, grouped by month name and year in the
                            // current culture, so the same month in different years gets separate
                            // rows.
                            var currentMonth = new DailyReportOverviewItem() {
                                Date = minDateM.ToString("MMMM yyyy"),
                                Workers = 0,
                                WeatherDelay = 0
                            };
                            while (currentM <= maxDateM) {
                                var report = reports.FirstOrDefault(x => x.Day.Date == currentM);
                                if (report != null) {
                                    // A new label closes the open month row and starts the next
                                    // one from this report.
                                    if (report.Day.ToString("MMMM yyyy") == currentMonth.Date) {
                                        currentMonth.Workers += SelectedCompany == null ? report.Workers.Sum(x => x.TotalWorkers) : report.Workers.Where(x => x.Company == SelectedCompany).Sum(x => x.TotalWorkers);
                                        currentMonth.WeatherDelay += report.WeatherCausedDelay ? 1 : 0;
                                    } else {
                                        items.Add(currentMonth);
                                        currentMonth = new DailyReportOverviewItem() {
                                            Date = currentM.ToString("MMMM yyyy"),
                                            Workers = SelectedCompany == null ? report.Workers.Sum(x => x.TotalWorkers) : report.Workers.Where(x => x.Company == SelectedCompany).Sum(x => x.TotalWorkers),
                                            WeatherDelay = report.WeatherCausedDelay ? 1 : 0
                                        };
                                    }
                                }
                                currentM = currentM.AddDays(1);
                            }
                            // Adds the last open month.
                            items.Add(currentMonth);
                            break;
                    }
                }
                return items;
            }
        }

        public int TotalWorkers {
            get {
                // Uses the list as loaded, without the reload OverviewItems tries; no reports
                // gives 0.
                if (reports == null || reports.Count == 0) {
                    return 0;
                }
                if (SelectedCompany != null) {
                    // Same company filter as the rows, summed over all reports regardless of the
                    // selected interval.
                    return reports.Sum(x => x.Workers.Where(y => y.Company == SelectedCompany).Sum(z => z.TotalWorkers));
                }
                return reports.Sum(x => x.Workers.Sum(z => z.TotalWorkers));
            }
        }

        public int TotalWeatherDelay {
            get {
                if (reports == null || reports.Count == 0) {
                    return 0;
                }
                // Counts reports with weather delay over all reports; the company filter does not
                // apply.
                return reports.Count(x => x.WeatherCausedDelay);
            }
        }
    }
}
