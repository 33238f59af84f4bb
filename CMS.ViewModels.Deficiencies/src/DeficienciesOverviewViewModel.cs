/*
 * Builds a per-company summary of a project's deficiencies, optionally narrowed to one status. The
 * constructor reads edit rights and the deficiency list from a controller bound to the session's
 * current project. Statuses and companies are fetched on first use and then kept. Changing the
 * selected status raises change notifications, so bound views re-read the summary list and both
 * totals, which are recomputed on every read.
 */
using CMS.Controllers;
using CMS.Controllers.Deficiencies;
using CMS.Model;
using CMS.ViewModels.General;

using ES.Tools.Core.MVVM;

using System;
using System.Collections.Generic;
using System.Linq;

namespace CMS.ViewModels.Deficiencies
{
    public class DeficienciesOverviewViewModel : ProjectViewModelBase<DeficienciesController>
    {
        /// <summary>
        /// Deficiencies load with this view model, companies on first read of OverviewItems; both
        /// stay cached for this view model's lifetime.
        /// </summary>
        private List<Deficiency> deficiencies;
        private List<Company> companies;
        private List<DeficiencyStatus> statuses;
        private DeficiencyStatus selectedStatus;

        /// <summary>
        /// Reading CurrentProjectID.Value throws if the session has no current project, so this
        /// view model can only be built while a project is open.
        /// </summary>
        public DeficienciesOverviewViewModel() : base(new DeficienciesController(UserSession.Instance.CurrentProjectID.Value, UserSession.Instance.UserName))
        {
            this.CanEdit = manager.CanEdit();
            this.IsClient = manager.CanEditAsClient();
            this.deficiencies = manager.GetDeficiencies();
        }

        public override ModuleType Module { get { return ModuleType.Deficiencies; } }

        public bool CanEdit { get; }
        public bool IsClient { get; }

        /// <summary>
        /// Fetched from the controller on first read and reused after that.
        /// </summary>
        public List<DeficiencyStatus> DeficiencyStatuses
        {
            get
            {
                if (statuses == null)
                {
                    statuses = manager.GetDeficiencyStatuses();
                }
                return statuses;
            }
        }

        public DeficiencyStatus SelectedDeficiencyStatus
        {
            get => selectedStatus;
            set
            {
                // Setting the same status again raises no notifications. A null status means no
                // filter, and every getter below treats it that way.
                if (this.selectedStatus != value)
                {
                    this.selectedStatus = value;
                    OnPropertyChanged(() => this.SelectedDeficiencyStatus);
                    OnPropertyChanged(() => this.OverviewItems);
                    OnPropertyChanged(() => this.TotalDeficiencies);
                    OnPropertyChanged(() => this.TotalSafetyIssues);
                }
            }
        }

        /// <summary>
        /// A new list is built on each read, so a bound view receives fresh counts after a status
        /// change. When there are no deficiencies this returns null rather than an empty list.
        /// </summary>
        public List<DeficiencyOverviewItem> OverviewItems
        {
			get
			{
				var overviewItems = new List<DeficiencyOverviewItem>();
				if (deficiencies == null)
				{
					deficiencies = manager.GetDeficiencies();
				}
				if (companies == null)
				{
					companies = (manager as GeneralController).GetCompanies(manager.ProjectID);
				}
				if (deficiencies == null || deficiencies.Count == 0)
				{
					return null;
				}

				foreach (var company in companies)
				{
					// Whether a company gets a row does not depend on the status filter. A company
					// with causers only in other statuses still appears, with zero counts.
					if (deficiencies.Any(x => x.Causers.Any(y => y.Company == company)))
					{
						// The filter is tested on the causer, not on the deficiency. A deficiency
						// whose causers are company A (Open) and company B (Closed) counts under A
						// and not under B when Open is selected. With no filter, it counts once
						// under each of the two companies.
						overviewItems.Add(
							new DeficiencyOverviewItem()
							{
								Company = company.Name,
								Deficiencies = SelectedDeficiencyStatus == null ? deficiencies.Where(x => x.Causers.Any(y => y.Company == company)).Count() : deficiencies.Where(x => x.Causers.Any(y => y.Company == company && y.Status == SelectedDeficiencyStatus)).Count(),
								SafetyIssues = SelectedDeficiencyStatus == null ? deficiencies.Where(x => x.IsSafetyIssue && x.Causers.Any(y => y.Company == company)).Count() : deficiencies.Where(x => x.IsSafetyIssue && x.Causers.Any(y => y.Company == company && y.Status == SelectedDeficiencyStatus)).Count()
							}
						);
					}
				}
				return overviewItems;
			}
        }

        public int TotalDeficiencies
        {
            get
            {
                // Unlike OverviewItems, this filter tests the deficiency's own Status. The total
                // therefore need not equal the sum of the per-company counts.
                if(SelectedDeficiencyStatus != null)
                {
                    return deficiencies.Where(x => x.Status == SelectedDeficiencyStatus).Count();
                }
                return deficiencies.Count();
            }
        }

        public int TotalSafetyIssues
        {
            get
            {
                if(SelectedDeficiencyStatus != null)
                {
                    return deficiencies.Where(x => x.IsSafetyIssue && x.Status == SelectedDeficiencyStatus).Count();
                }
                return deficiencies.Where(x => x.IsSafetyIssue).Count();
            }
        }
    }
}
