using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using CMS.Controllers.DTO;
using CMS.Model;

namespace CMS.Controllers.QC
{
    /// <summary>
    /// The quality control of a project: its check lists (plain or matrix tables), each for a phase
    /// and a trade, and their items; lists are filled from the template library or from the checks
    /// a QC server returned (QCServerHelper). Phases, trades and templates come from
    /// GeneralController.
    /// </summary>
    public class QCController : ProjectController
    {
        public QCController(Configuration.ConnectionManager connectionManager, int projectID, string userName) : base(connectionManager, projectID, userName)
        {
        }

        public QCController(int projectID, string userName) : base(projectID, userName)
        {
        }

        public bool CanEdit()
        {
            return HasRight(Rights.QCEdit);
        }

        public bool CanPrint()
        {
            return HasRight(Rights.QCPrint);
        }

        #region Lists
        public List<QCList> GetQCLists()
        {
            return GetQCLists(null, null);
        }

        /// <summary>
        /// The lists of the project for the phase and the trade; null stands for any.
        /// </summary>
        public List<QCList> GetQCLists(QCPhase phase, QCTrade trade)
        {
            var phaseID = phase?.ID;
            var tradeID = trade?.ID;
            var query = context.Set<QCList>().Include(x => x.QCPhase).Include(x => x.QCTrade).Include(x => x.QCItems)
                .Where(x => x.ProjectID == projectID && (phaseID == null || x.QCPhase.ID == phaseID) && (tradeID == null || x.QCTrade.ID == tradeID))
                .OrderBy(x => x.Name);
            return Executor.GetList(query);
        }

        public QCList GetQCList(int id)
        {
            var query = context.Set<QCList>().Include(x => x.QCPhase).Include(x => x.QCTrade).Include(x => x.QCItems).Where(x => x.ID == id && x.ProjectID == projectID);
            return Executor.GetFirstOrDefault(query);
        }

        /// <summary>
        /// A new list with a check for each template, for the phase and trade of the first template.
        /// </summary>
        public QCList AddQCList(QCTemplate[] templates)
        {
            var first = templates.FirstOrDefault();
            return AddQCList(first?.QCPhase, first?.QCTrade, templates.Select(x => new QCItem() { Check = x.Check }));
        }

        /// <summary>
        /// A new list with the checks a QC server returned, for the phase and trade of the first
        /// check (the local ones with the server's IDs as GUID).
        /// </summary>
        public QCList AddQCList(QCItemDTO[] items)
        {
            var first = items.FirstOrDefault();
            var phaseID = first?.PhaseID;
            var tradeID = first?.TradeID;
            var phase = Executor.GetFirstOrDefault(context.QCPhases.Where(x => x.GUID == phaseID));
            var trade = Executor.GetFirstOrDefault(context.QCTrades.Where(x => x.GUID == tradeID));
            return AddQCList(phase, trade, items.Select(x => new QCItem() { Check = x.Check }));
        }

        /// <summary>
        /// A new empty list for the phase and the trade, as the list and matrix editors start one.
        /// </summary>
        public QCList AddQCList(int phaseID, int tradeID)
        {
            var phase = Executor.GetFirstOrDefault(context.QCPhases.Where(x => x.ID == phaseID));
            var trade = Executor.GetFirstOrDefault(context.QCTrades.Where(x => x.ID == tradeID));
            return AddQCList(phase, trade, new QCItem[0]);
        }

        /// <summary>
        /// A copy of the list with copies of its items.
        /// </summary>
        public QCList CopyQCList(QCList source)
        {
            var list = AddQCList(source.QCPhase, source.QCTrade, source.QCItems.Select(x => new QCItem()
            {
                WBSItem = x.WBSItem,
                Location = x.Location,
                Category = x.Category,
                Check = x.Check,
                CheckOK = x.CheckOK,
                Comments = x.Comments
            }));
            list.Name = source.Name;
            list.IsMatrix = source.IsMatrix;
            list.CheckedBy = source.CheckedBy;
            return list;
        }

        private QCList AddQCList(QCPhase phase, QCTrade trade, IEnumerable<QCItem> items)
        {
            var list = new QCList()
            {
                ProjectID = projectID,
                QCPhase = phase,
                QCTrade = trade
            };
            foreach (var item in items)
            {
                item.QCList = list;
                list.QCItems.Add(item);
            }
            context.Set<QCList>().Add(list);
            return list;
        }

        public void DeleteQCList(QCList item)
        {
            item.QCItems.ToList().ForEach(x => DeleteItem(x, context.QCItems));
            DeleteItem(item, context.Set<QCList>());
        }

        /// <summary>
        /// Reloads the list with its items, which another dialog may have changed.
        /// </summary>
        public void RefreshQCList(QCList item)
        {
            RefreshItem(item, context.Set<QCList>());
            context.ReloadCollection(item, x => x.QCItems);
        }
        #endregion

        #region Items
        public List<QCItem> GetQCItems()
        {
            var query = context.QCItems.Include(x => x.QCList).Include(x => x.WBSItem).Where(x => x.QCList.ProjectID == projectID).OrderBy(x => x.ID);
            return Executor.GetList(query);
        }

        public List<QCItem> GetQCItems(QCList list)
        {
            var listID = list.ID;
            var query = context.QCItems.Include(x => x.QCList).Include(x => x.WBSItem).Where(x => x.QCList.ID == listID).OrderBy(x => x.ID);
            return Executor.GetList(query);
        }

        /// <summary>
        /// The item with its list, WBS item and photos.
        /// </summary>
        public QCItem GetQCItem(int id)
        {
            var query = context.QCItems.Include(x => x.QCList).Include(x => x.WBSItem).Include(x => x.Photos).Where(x => x.ID == id && x.QCList.ProjectID == projectID);
            return Executor.GetFirstOrDefault(query);
        }

        public QCItem AddQCItem(QCList list)
        {
            var item = new QCItem() { QCList = list };
            list.QCItems.Add(item);
            context.QCItems.Add(item);
            return item;
        }

        public void DeleteQCItem(QCItem item)
        {
            item.QCList.QCItems.Remove(item);
            DeleteItem(item, context.QCItems);
        }

        public void RefreshQCItem(QCItem item)
        {
            RefreshItem(item, context.QCItems);
        }

        /// <summary>
        /// Loads the lists and WBS items of the items in one query.
        /// </summary>
        public void LoadQCItemDetails(List<QCItem> items)
        {
            var ids = items.Select(x => x.ID).ToList();
            Executor.GetList(context.QCItems.Include(x => x.QCList).Include(x => x.WBSItem).Where(x => ids.Contains(x.ID)));
        }
        #endregion

        /// <summary>
        /// A new template of the check for the phase and the trade, waiting for its approval.
        /// </summary>
        public QCTemplate AddQCTemplate(string check, int? phaseID, int? tradeID)
        {
            var item = new QCTemplate()
            {
                Check = check,
                QCPhase = Executor.GetFirstOrDefault(context.QCPhases.Where(x => x.ID == phaseID)),
                QCTrade = Executor.GetFirstOrDefault(context.QCTrades.Where(x => x.ID == tradeID)),
                ApprovalPending = true
            };
            context.Set<QCTemplate>().Add(item);
            return item;
        }
    }
}
