/*
 * Handles the concrete records of the project given to the constructor: placements, delivery slips
 * with their cement, aggregate, additive, admixture and water components, and tests. Slips and
 * placements are joined by ConcretePlacementDeliverySlip rows that carry a Percent. A new
 * assignment always starts at 1, the whole slip. Tests point to a placement and a slip. Each
 * delete therefore removes tests and assignment rows before the placement or slip, and a slip's
 * components before the slip. As in the other controllers, changes stay in the context until the
 * caller saves.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using CMS.Controllers.Configuration;
using CMS.Model;

namespace CMS.Controllers.ConcreteReports
{
    /// <summary>
    /// Concrete placements of a project, the delivery slips assigned to them (a slip can be split
    /// over several placements by percent) with their components, and the concrete tests.
    /// </summary>
    public class ConcreteReportsController : ProjectController
    {
        public ConcreteReportsController(ConnectionManager connectionManager, int projectID, string userName) : base(connectionManager, projectID, userName)
        {
        }

        public ConcreteReportsController(int projectID, string userName) : base(projectID, userName)
        {
        }

        #region Rights
        public bool CanEdit()
        {
            return HasRight(Rights.ConcreteEdit);
        }

        public bool CanPrint()
        {
            return HasRight(Rights.ConcretePrint);
        }
        #endregion

        /// <summary>
        /// The concrete type of the project's register with this number, null if none.
        /// </summary>
        public Concrete GetConcrete(string concreteType)
        {
            // Both the project and the number must match; when several match, the first is
            // returned.
            var query = context.Concretes.Where(x => x.ProjectID == projectID && x.Number == concreteType);
            return Executor.GetFirstOrDefault(query);
        }

        #region Placements
        public List<ConcretePlacement> GetConcretePlacements()
        {
            // All placements of this project, in no set order.
            var query = context.ConcretePlacements.Where(x => x.ProjectID == projectID);
            return Executor.GetList(query);
        }

        public ConcretePlacement GetConcretePlacement(int id)
        {
            var query = context.ConcretePlacements.Where(x => x.ID == id);
            return Executor.GetFirstOrDefault(query);
        }

        /// <summary>
        /// A new placement of the project.
        /// </summary>
        public ConcretePlacement AddConcretePlacement()
        {
            var item = new ConcretePlacement()
            {
                ProjectID = projectID
            };
            context.ConcretePlacements.Add(item);
            return item;
        }

        public void LoadConcretePlacementDetails(List<ConcretePlacement> items)
        {
            // An empty or null list returns at once, with no query.
            if (items == null || items.Count == 0)
            {
                return;
            }
            var ids = items.ConvertAll(x => x.ID);
            // The result is not returned; the Includes fill the navigations of the tracked
            // placements the caller holds.
            var query = context.ConcretePlacements.Include(x => x.DeliverySlips.Select(y => y.DeliverySlip)).Include(x => x.WBSItem).Include(x => x.Concrete.Company).Where(x => ids.Contains(x.ID));
            Executor.GetList(query);
        }

        public void RefreshConcretePlacement(ConcretePlacement item)
        {
            RefreshItem(item, context.ConcretePlacements);
        }

        /// <summary>
        /// Dependents go first: the placement's tests, then its slip assignments, then the
        /// placement itself. The slips stay and can still be assigned elsewhere.
        /// </summary>
        public void DeleteConcretePlacement(ConcretePlacement item)
        {
            // With no slip given, GetTests returns every test of this placement, whatever slip it
            // samples.
            GetTests(item, null).ForEach(DeleteTest);
            item.DeliverySlips.ToList().ForEach(x => DeleteItem(x, context.ConcretePlacementDeliverySlips));
            DeleteItem(item, context.ConcretePlacements);
        }
        #endregion

        #region Delivery slips
        /// <summary>
        /// The slips assigned to the placement; without a placement all slips of the project.
        /// </summary>
        public List<ConcreteDeliverySlip> GetDeliverySlips(ConcretePlacement placement)
        {
            if (placement == null)
            {
                // Without a placement every slip of the project is returned, including slips
                // assigned to no placement.
                return Executor.GetList(context.ConcreteDeliverySlips.Where(x => x.ProjectID == projectID));
            }
            // Slips are reached through the assignment rows, so a slip split over several
            // placements appears for each of them.
            var query = context.ConcretePlacementDeliverySlips.Where(x => x.PlacementID == placement.ID).Select(x => x.DeliverySlip);
            return Executor.GetList(query);
        }

        public ConcreteDeliverySlip GetDeliverySlip(int id)
        {
            var query = context.ConcreteDeliverySlips.Where(x => x.ID == id);
            return Executor.GetFirstOrDefault(query);
        }

        public void LoadDeliverySlipDetails(List<ConcreteDeliverySlip> items)
        {
            if (items == null || items.Count == 0)
            {
                return;
            }
            var ids = items.ConvertAll(x => x.ID);
            // Loads all component collections and each assignment's placement for the listed slips
            // in one query, filling the tracked slips the caller holds.
            var query = context.ConcreteDeliverySlips.Include(x => x.Cements).Include(x => x.Aggregates).Include(x => x.Additives).Include(x => x.Admixtures).Include(x => x.Waters).Include(x => x.Placements.Select(y => y.Placement)).Where(x => ids.Contains(x.ID));
            Executor.GetList(query);
        }

        /// <summary>
        /// A new slip of the project; with a placement it is assigned wholly to it.
        /// </summary>
        public ConcreteDeliverySlip AddDeliverySlip(ConcretePlacement placement)
        {
            var item = new ConcreteDeliverySlip()
            {
                ProjectID = projectID
            };
            context.ConcreteDeliverySlips.Add(item);
            // A null placement leaves the slip unassigned; it can be assigned later with
            // AssignDeliverySlipToPlacement.
            if (placement != null)
            {
                AssignDeliverySlipToPlacement(placement, item);
            }
            return item;
        }

        /// <summary>
        /// One new slip for each row of the fast entry, each assigned wholly to the placement.
        /// </summary>
        public List<ConcreteDeliverySlip> AddDeliverySlips(IEnumerable<FastEntryItem> items, ConcretePlacement placement)
        {
            var result = new List<ConcreteDeliverySlip>();
            foreach (var row in items)
            {
                // Each row gets its own slip, numbered and dated from that row; a null placement
                // leaves them all unassigned.
                var item = AddDeliverySlip(placement);
                item.SlipNumber = row.SlipNumber;
                item.DeliveryDate = row.DeliveryDate;
                item.DeliverySlipQuantity = row.DeliverySlipQuantity;
                item.Supplier = row.Supplier;
                item.ConcreteType = row.ConcreteType;
                item.ConcreteSpecification = row.ConcreteSpecification;
                result.Add(item);
            }
            return result;
        }

        /// <summary>
        /// Assigns the slip to the placement with its whole quantity (Percent 1); splitting sets
        /// the shares afterwards.
        /// </summary>
        public ConcretePlacementDeliverySlip AssignDeliverySlipToPlacement(ConcretePlacement placement, ConcreteDeliverySlip slip)
        {
            // Percent is a fraction of the slip's quantity: 1 assigns all of it. A slip split 0.6
            // and 0.4 over two placements needs two assignment rows whose Percent values are
            // changed after this call.
            var item = new ConcretePlacementDeliverySlip()
            {
                Placement = placement,
                DeliverySlip = slip,
                Percent = 1
            };
            context.ConcretePlacementDeliverySlips.Add(item);
            return item;
        }

        /// <summary>
        /// Removes the assignment of the slip to the placement; the slip stays.
        /// </summary>
        public void RemoveDeliverySlipFromPlacement(ConcretePlacement placement, ConcreteDeliverySlip slip)
        {
            // The assignment is looked up in the placement's DeliverySlips collection, so that
            // collection must hold it, for example after LoadConcretePlacementDetails.
            var item = placement.DeliverySlips.FirstOrDefault(x => x.DeliverySlip == slip);
            DeleteItem(item, context.ConcretePlacementDeliverySlips);
        }

        public void RefreshDeliverySlip(ConcreteDeliverySlip item)
        {
            RefreshItem(item, context.ConcreteDeliverySlips);
        }

        public void DeleteDeliverySlip(ConcreteDeliverySlip item)
        {
            // With no placement, GetTests gives the project's tests, then keeps only those of this
            // slip. Tests in any placement therefore go.
            GetTests(null, item).ForEach(DeleteTest);
            // Assignments and each component list are deleted before the slip row. ToList takes a
            // snapshot so the deletions do not change the collection being walked.
            item.Placements.ToList().ForEach(x => DeleteItem(x, context.ConcretePlacementDeliverySlips));
            item.Cements.ToList().ForEach(DeleteCement);
            item.Aggregates.ToList().ForEach(DeleteAggregate);
            item.Additives.ToList().ForEach(DeleteAdditive);
            item.Admixtures.ToList().ForEach(DeleteAdmixture);
            item.Waters.ToList().ForEach(DeleteWater);
            DeleteItem(item, context.ConcreteDeliverySlips);
        }

        /// <summary>
        /// Takes the number and the supplier of the concrete type into the slip.
        /// </summary>
        public void CopyDataFromConcreteType(ConcreteDeliverySlip slip, Concrete concrete)
        {
            // The slip keeps the number as text and the company as supplier. It has no link to the
            // concrete type, so later changes to the type do not reach it.
            slip.ConcreteType = concrete.Number;
            slip.Supplier = concrete.Company;
        }
        #endregion

        #region Components of delivery slips
        public ConcreteCement AddCement(ConcreteDeliverySlip slip)
        {
            var item = new ConcreteCement();
            slip.Cements.Add(item);
            return item;
        }

        public void DeleteCement(ConcreteCement item)
        {
            DeleteItem(item, context.ConcreteCements);
        }

        public ConcreteAggregate AddAggregate(ConcreteDeliverySlip slip)
        {
            var item = new ConcreteAggregate();
            slip.Aggregates.Add(item);
            return item;
        }

        public void DeleteAggregate(ConcreteAggregate item)
        {
            DeleteItem(item, context.ConcreteAggregates);
        }

        public ConcreteAdditive AddAdditive(ConcreteDeliverySlip slip)
        {
            var item = new ConcreteAdditive();
            slip.Additives.Add(item);
            return item;
        }

        public void DeleteAdditive(ConcreteAdditive item)
        {
            DeleteItem(item, context.ConcreteAdditives);
        }

        public ConcreteAdmixture AddAdmixture(ConcreteDeliverySlip slip)
        {
            var item = new ConcreteAdmixture();
            slip.Admixtures.Add(item);
            return item;
        }

        public void DeleteAdmixture(ConcreteAdmixture item)
        {
            DeleteItem(item, context.ConcreteAdmixtures);
        }

        public ConcreteWater AddWater(ConcreteDeliverySlip slip)
        {
            var item = new ConcreteWater();
            slip.Waters.Add(item);
            return item;
        }

        public void DeleteWater(ConcreteWater item)
        {
            DeleteItem(item, context.ConcreteWaters);
        }
        #endregion

        #region Tests
        /// <summary>
        /// The tests of the placement (of the project without one), narrowed to the slip when
        /// given.
        /// </summary>
        public List<ConcreteTest> GetTests(ConcretePlacement placement, ConcreteDeliverySlip slip)
        {
            // The IDs go into nullable locals so the query compares plain values rather than
            // dereferencing a null placement or slip. For example, placement null and slip 7 give
            // the project's tests, by placement or slip, whose slip is 7. Placement 3 and slip
            // null give every test of placement 3.
            int? placementID = placement?.ID;
            int? slipID = slip?.ID;
            var query = context.ConcreteTests.Where(x => (placementID == null ? x.Placement.ProjectID == projectID || x.DeliverySlip.ProjectID == projectID : x.Placement.ID == placementID) && (slipID == null || x.DeliverySlip.ID == slipID));
            return Executor.GetList(query);
        }

        public ConcreteTest GetTest(int id)
        {
            var query = context.ConcreteTests.Where(x => x.ID == id);
            return Executor.GetFirstOrDefault(query);
        }

        /// <summary>
        /// A new test of a sample of the slip's concrete in the placement.
        /// </summary>
        public ConcreteTest AddTest(ConcretePlacement placement, ConcreteDeliverySlip slip)
        {
            // A test belongs to both the placement and the slip it samples; both are needed for
            // GetTests to find it by either.
            var item = new ConcreteTest()
            {
                Placement = placement,
                DeliverySlip = slip
            };
            context.ConcreteTests.Add(item);
            return item;
        }

        public void RefreshTest(ConcreteTest item)
        {
            RefreshItem(item, context.ConcreteTests);
        }

        public void DeleteTest(ConcreteTest item)
        {
            DeleteItem(item, context.ConcreteTests);
        }
        #endregion
    }
}
