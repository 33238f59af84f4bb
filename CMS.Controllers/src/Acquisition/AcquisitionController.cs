/*
 * Manages opportunities for the acquisition module through the shared context inherited from
 * GeneralController. Methods only add, change or remove tracked entities, so the caller's save
 * writes them. The Load and Refresh methods fill or reload the navigations of opportunities the
 * caller already holds. Deleting walks the dependent rows (items, points of contact, submission
 * results, attachments) before the opportunity itself. Copying and conversion create new child
 * rows that point to the same shared companies, employees and lookup values, so the source keeps
 * its own rows.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using CMS.Model;

namespace CMS.Controllers.Acquisition
{
    /// <summary>
    /// The acquisition module: opportunities with their log items, points of contact, submission
    /// results and attachments, and the conversion of an opportunity into a project. Rights that
    /// take a region hold for the opportunities of that region; no region means any.
    /// </summary>
    public class AcquisitionController : GeneralController, IAttachmentManager<Opportunity, OpportunityAttachment>
    {
        public AcquisitionController(Configuration.ConnectionManager connectionManager, string userName) : base(connectionManager, userName)
        {
        }

        public AcquisitionController(string userName) : base(userName)
        {
        }

        #region Rights
        public bool CanEdit(Region region)
        {
            return HasRight(Rights.AcquisitionEdit, region);
        }

        /// <summary>
        /// False both when no opportunity has this ID and when the user lacks the edit right for
        /// its region.
        /// </summary>
        public bool CanEditItem(int opportunityID)
        {
            var item = GetOpportunity(opportunityID);
            return item != null && CanEdit(item.Region);
        }

        public bool CanPrint(Region region)
        {
            return HasRight(Rights.AcquisitionPrint, region);
        }
        #endregion

        #region Opportunities
        /// <summary>
        /// The archived opportunities when showArchive is set, else the others.
        /// </summary>
        public List<Opportunity> GetOpportunities(bool showArchive)
        {
            var query = (from Opportunity x in context.Opportunities where x.InArchive == showArchive orderby x.Name select x);
            return Executor.GetList(query);
        }

        public Opportunity GetOpportunity(int id)
        {
            var query = (from Opportunity x in context.Opportunities where x.ID == id select x);
            return Executor.GetFirstOrDefault(query);
        }

        public Opportunity AddOpportunity()
        {
            var item = new Opportunity();
            context.Opportunities.Add(item);
            return item;
        }

        public void LoadOpportunityDetails(List<Opportunity> items)
        {
            // With no items there is nothing to load, so no query is sent.
            if (items == null || items.Count == 0)
            {
                return;
            }
            // The IDs feed the Contains below, so all details come back in one query rather than
            // one per opportunity.
            var ids = items.ConvertAll(x => x.ID);
            // The result is not returned; the query attaches the collections to the tracked
            // opportunities the caller holds.
            var query = (from Opportunity x in context.Opportunities.Include(i => i.Items).Include(i => i.ContractingPointsOfContact).Include(i => i.TechnicalPointsOfContact).Include(i => i.BuildingTypes).Include(i => i.Attachments) where ids.Contains(x.ID) select x);
            var result = Executor.GetList(query);
        }

        /// <summary>
        /// The main data is reloaded first, then each collection on its own; attachments are not
        /// reloaded here.
        /// </summary>
        public void RefreshOpportunity(Opportunity item)
        {
            RefreshOpportunityMainInfo(item);
            context.ReloadCollection(item, x => x.Items);
            context.ReloadCollection(item, x => x.ContractingPointsOfContact);
            context.ReloadCollection(item, x => x.TechnicalPointsOfContact);
            context.ReloadCollection(item, x => x.BuildingTypes);
        }

        public void RefreshOpportunityMainInfo(Opportunity item)
        {
            this.RefreshItem(item, context.Opportunities);
        }

        /// <summary>
        /// Deletes the opportunity with its items, points of contact, submission results and
        /// attachments.
        /// </summary>
        public void DeleteOpportunity(Opportunity item)
        {
            // ToList takes a snapshot first, so rows leaving the navigation collection during
            // deletion cannot disturb the loop.
            item.Items.ToList().ForEach(x => this.DeleteItem(x, context.OpportunityItems));
            item.ContractingPointsOfContact.ToList().ForEach(x => this.DeleteItem(x, context.OpportunityContractingPointsOfContact));
            item.TechnicalPointsOfContact.ToList().ForEach(x => this.DeleteItem(x, context.OpportunityTechnicalPointsOfContact));
            // Submission results are reached only through their Opportunity reference, so they are
            // queried by the opportunity's ID rather than read from a collection.
            Executor.GetList(from SubmissionResult x in context.SubmissionResults where x.Opportunity.ID == item.ID select x).ForEach(x => this.DeleteItem(x, context.SubmissionResults));
            item.Attachments.ToList().ForEach(DeleteAttachment);
            // Only the links to the building types are removed; the shared building types
            // themselves stay.
            item.BuildingTypes.Clear();
            this.DeleteItem(item, context.Opportunities);
        }

        /// <summary>
        /// Adds an opportunity with the data, building types, items and points of contact of the
        /// source; submission results and attachments stay with the source.
        /// </summary>
        public Opportunity CopyOpportunity(Opportunity source)
        {
            var item = new Opportunity();
            context.Opportunities.Add(item);
            // The clone holds the source's scalar values. ID is set to 0 so the copy gets its own
            // key when saved instead of the source's.
            var values = context.Entry(source).CurrentValues.Clone();
            values["ID"] = 0;
            context.Entry(item).CurrentValues.SetValues(values);
            // SetValues copies scalar values only, so the references to lookup entities and
            // employees are set by hand.
            item.Country = source.Country;
            item.Region = source.Region;
            item.ContractType = source.ContractType;
            item.TenderType = source.TenderType;
            item.Status = source.Status;
            item.IdentifiedBy = source.IdentifiedBy;
            item.ProjectManager = source.ProjectManager;
            // Building types are shared entries, so the same instances are linked rather than
            // copied.
            foreach (var buildingType in source.BuildingTypes)
            {
                item.BuildingTypes.Add(buildingType);
            }
            // New item and contact rows are made so the source keeps its own rows; only their data
            // and referenced company or employee are taken over.
            foreach (var sourceItem in source.Items)
            {
                item.Items.Add(new OpportunityItem() { Date = sourceItem.Date, Employee = sourceItem.Employee, Location = sourceItem.Location, Description = sourceItem.Description });
            }
            foreach (var contact in source.ContractingPointsOfContact)
            {
                item.ContractingPointsOfContact.Add(new OpportunityContractingPointOfContact() { Company = contact.Company, Employee = contact.Employee });
            }
            foreach (var contact in source.TechnicalPointsOfContact)
            {
                item.TechnicalPointsOfContact.Add(new OpportunityTechnicalPointOfContact() { Company = contact.Company, Employee = contact.Employee });
            }
            return item;
        }

        /// <summary>
        /// Adds a project with the opportunity's name, description, address, region, project
        /// manager, award date and awarded amount, its points of contact and the numbers and
        /// contract given, and marks the opportunity converted; the caller saves.
        /// </summary>
        public Project MoveOpportunityToProject(Opportunity opportunity, string costAccount, string projectNumber, string solicitationNumber, Contract contract)
        {
            // The project's contractual start comes from the opportunity's ProjectStart. Both
            // Amount and TotalAmount start at the awarded amount.
            var project = new Project()
            {
                Name = opportunity.Name,
                Description = opportunity.Description,
                Street = opportunity.Street,
                Zip = opportunity.Zip,
                Town = opportunity.Town,
                Country = opportunity.Country,
                Region = opportunity.Region,
                ProjectManager = opportunity.ProjectManager,
                ProjectNumber = projectNumber,
                SolicitationNumber = solicitationNumber,
                CostAccount = costAccount,
                Contract = contract,
                AwardDate = opportunity.AwardDate,
                ContractualStartDate = opportunity.ProjectStart,
                Amount = opportunity.AwardedAmount,
                TotalAmount = opportunity.AwardedAmount
            };
            foreach (var contact in opportunity.ContractingPointsOfContact)
            {
                project.ContractingPointsOfContact.Add(new ProjectContractingPointOfContact() { Company = contact.Company, Employee = contact.Employee });
            }
            foreach (var contact in opportunity.TechnicalPointsOfContact)
            {
                project.TechnicalPointsOfContact.Add(new ProjectTechnicalPointOfContact() { Company = contact.Company, Employee = contact.Employee });
            }
            // Only added to the context; nothing is saved here, so the project and the Converted
            // flag are written together by the caller's save.
            context.Projects.Add(project);
            opportunity.Converted = true;
            return project;
        }
        #endregion

        #region Items, points of contact and submission results
        public OpportunityItem AddOpportunityItem(Opportunity opportunity)
        {
            // A new log item is dated now and belongs to the opportunity through its Items
            // collection.
            var item = new OpportunityItem() { Date = DateTime.Now };
            opportunity.Items.Add(item);
            return item;
        }

        public void DeleteOpportunityItem(OpportunityItem item)
        {
            this.DeleteItem(item, context.OpportunityItems);
        }

        public void DeletePointOfContact(OpportunityContractingPointOfContact item)
        {
            this.DeleteItem(item, context.OpportunityContractingPointsOfContact);
        }

        public void DeletePointOfContact(OpportunityTechnicalPointOfContact item)
        {
            this.DeleteItem(item, context.OpportunityTechnicalPointsOfContact);
        }

        public List<SubmissionResult> GetSubmissionResults(Opportunity opportunity)
        {
            // Ordered by amount, lowest first.
            var query = (from SubmissionResult x in context.SubmissionResults where x.Opportunity.ID == opportunity.ID orderby x.Amount select x);
            return Executor.GetList(query);
        }

        public SubmissionResult AddSubmissionResult(Opportunity opportunity)
        {
            var item = new SubmissionResult() { Opportunity = opportunity };
            context.SubmissionResults.Add(item);
            return item;
        }

        public void DeleteSubmissionResult(SubmissionResult item)
        {
            this.DeleteItem(item, context.SubmissionResults);
        }
        #endregion

        #region Attachments
        public List<OpportunityAttachment> GetAttachments(Opportunity item)
        {
            // Queried through the opportunity's ID, so the result comes from the database rather
            // than from the possibly unloaded Attachments collection.
            return Executor.GetList(context.Opportunities.Where(x => x.ID == item.ID).SelectMany(x => x.Attachments));
        }

        public OpportunityAttachment AddAttachment(Opportunity item, string fileName)
        {
            return AddFileAttachment(item.Attachments, fileName);
        }

        public void DeleteAttachment(OpportunityAttachment item)
        {
            DeleteFileAttachment(item, context.OpportunityAttachments);
        }
        #endregion
    }
}
