/*
 * Holds, for each module, a fixed list of grid columns and turns that list into column definitions
 * for the one module set at construction. The table is static and shared by all instances, and the
 * module never changes, so GetColumns always yields the same list for one instance. Headers come
 * from the resource strings, with a fallback text built from the enum name. The filter panel uses
 * GetText for its headers too.
 */
using CMS.Model;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace CMS.ViewModels.General
{
    /// <summary>
    /// The default columns of each module's grid, in the order the module shows them first, and
    /// their headers.
    /// </summary>
    public class ColumnFactory
    {
        /// <summary>
        /// Each module has one array, and a column's position in it becomes its Order. A module
        /// without an entry gets no columns rather than an error. All instances share these arrays
        /// and only read them.
        /// </summary>
        private static readonly Dictionary<ModuleType, ColumnType[]> defaults = new Dictionary<ModuleType, ColumnType[]>
        {
            [ModuleType.Acquisition] = new[] { ColumnType.ID, ColumnType.ProjectNumber, ColumnType.SolicitationNumber, ColumnType.CalculationNumber, ColumnType.Name, ColumnType.Country, ColumnType.Town, ColumnType.ContractType, ColumnType.TenderType, ColumnType.SubmissionDate, ColumnType.SubmissionTime, ColumnType.BidValidity, ColumnType.Status, ColumnType.Estimate, ColumnType.Offer, ColumnType.Region, ColumnType.ProjectManager, ColumnType.AwardedCompany, ColumnType.AwardedAmount },
            [ModuleType.Addresses] = new[] { ColumnType.CompanyId, ColumnType.CompanyName, ColumnType.Country, ColumnType.City, ColumnType.Phone, ColumnType.Fax, ColumnType.Email, ColumnType.Category, ColumnType.ModifiedOn, ColumnType.EmployeeId, ColumnType.EmployeeName, ColumnType.EmployeePhone, ColumnType.EmployeeMobile, ColumnType.EmployeeFax, ColumnType.EmployeeEmail, ColumnType.EmployeeDepartment, ColumnType.EmployeePosition, ColumnType.EmployeeModifiedOn },
            [ModuleType.ConcreteReports] = new[] { ColumnType.ConcretePlacementID, ColumnType.PlacementDate, ColumnType.WBSItem, ColumnType.ConcretePlacementLocation, ColumnType.ConstructionElement, ColumnType.ConcreteNumber, ColumnType.Quantity, ColumnType.ExposureClass, ColumnType.MoistureClass },
            [ModuleType.DailyReports] = new[] { ColumnType.ID, ColumnType.Number, ColumnType.Day, ColumnType.Weather, ColumnType.TemperatureMin, ColumnType.TemperatureMax, ColumnType.Precipitation, ColumnType.WindSpeed, ColumnType.TotalWorkers, ColumnType.Comments },
            [ModuleType.Deficiencies] = new[] { ColumnType.ID, ColumnType.DeficiencyNumber, ColumnType.DeficiencyDisipline, ColumnType.DeficiencyDescription, ColumnType.DeficiencyWork, ColumnType.DeficiencyLocation, ColumnType.DeficiencyStatus, ColumnType.DeficiencyDeadline, ColumnType.DeficiencyMeeting, ColumnType.DeficiencyCauser, ColumnType.DeficiencyCauserStatus, ColumnType.DeficiencyCauserDeadline, ColumnType.DeficiencyStatusEnteredBy },
            [ModuleType.Drawings] = new[] { ColumnType.ID, ColumnType.Number, ColumnType.Version, ColumnType.Description, ColumnType.Designer, ColumnType.DrawingKind, ColumnType.DrawingType, ColumnType.DesignPhase, ColumnType.DesignState, ColumnType.CustomAttribute, ColumnType.WBSItem, ColumnType.WBSItemNumber, ColumnType.DesignerNumber, ColumnType.DrawingFilename, ColumnType.DrawingFileType, ColumnType.DrawingFileSize, ColumnType.DrawingRevision, ColumnType.DrawingPageCount, ColumnType.DrawingDate, ColumnType.DrawingSector },
            [ModuleType.Links] = new[] { ColumnType.ID, ColumnType.Description, ColumnType.Area, ColumnType.Category, ColumnType.Usage },
            [ModuleType.Meetings] = new[] { ColumnType.ID, ColumnType.MeetingItemStructure, ColumnType.MeetingItemTopic, ColumnType.MeetingItemWBSItem, ColumnType.MeetingItemHeadline, ColumnType.MeetingItemTodoUntil, ColumnType.MeetingItemIsDone, ColumnType.MeetingItemDoneOn, ColumnType.MeetingItemResponsibles, ColumnType.MeetingItemInitiatedBy, ColumnType.MeetingItemUpdatedOn },
            [ModuleType.Photos] = new[] { ColumnType.ID, ColumnType.Headline, ColumnType.WBS, ColumnType.PhotoTaken, ColumnType.PhotoTakenBy, ColumnType.Keywords, ColumnType.EventOccasion },
            [ModuleType.Performance] = new[] { ColumnType.Contract, ColumnType.ProjectNumber, ColumnType.SolicitationNumber, ColumnType.ProjectName, ColumnType.CostAccount, ColumnType.ProjectAmount, ColumnType.TotalAmount, ColumnType.Status, ColumnType.Region, ColumnType.AwardDate, ColumnType.ProjectManager, ColumnType.StartDate, ColumnType.EndDate, ColumnType.ModificationAmount, ColumnType.LastPercentComplete, ColumnType.LastPerformance, ColumnType.PercentComplete, ColumnType.PerformanceAmount, ColumnType.RemainingAmount, ColumnType.CurrentPerformance, ColumnType.Comments },
            [ModuleType.ProjectList] = new[] { ColumnType.ID, ColumnType.Contract, ColumnType.ProjectNumber, ColumnType.SolicitationNumber, ColumnType.Title, ColumnType.CostAccount, ColumnType.Amount, ColumnType.TotalAmount, ColumnType.Status, ColumnType.DateOfAward, ColumnType.ProjectManager, ColumnType.Owner },
            [ModuleType.Projects] = new[] { ColumnType.ID, ColumnType.ProjectContract, ColumnType.ProjectProjectNumber, ColumnType.ProjectSolicitationNumber, ColumnType.ProjectName, ColumnType.ProjectCostAccount, ColumnType.ProjectAmount, ColumnType.ProjectTotalAmount, ColumnType.ProjectStatus, ColumnType.ProjectRegion, ColumnType.ProjectProjectManager, ColumnType.ProjectAwardDate },
            [ModuleType.QC] = new[] { ColumnType.ID, ColumnType.QCItemCheck, ColumnType.QCItemCategory, ColumnType.QCItemSystem, ColumnType.QCItemLocation, ColumnType.QCItemStatus, ColumnType.QCItemComments },
            [ModuleType.Todo] = new[] { ColumnType.CNSC, ColumnType.T_Prioridad, ColumnType.Descripción, ColumnType.Fecha_de_Entrega, ColumnType.Due_In_Days, ColumnType.Estado, ColumnType.Responsable, ColumnType.T_Proyecto, ColumnType.Módulo },
        };

        /// <summary>
        /// Set once in the constructor; every definition GetColumns builds carries this module.
        /// </summary>
        private readonly ModuleType module;

        public ColumnFactory(ModuleType module)
        {
            this.module = module;
        }

        /// <summary>
        /// Gets the module's columns, all visible, numbered in their default order, and read-only but
        /// for the month's percent complete and comments of the performance grid: the other lists are
        /// edited in their dialogs, and the user may hide any column (see ColumnModel).
        /// </summary>
        public List<ColumnDefinition> GetColumns()
        {
            // TryGetValue keeps an unlisted module from throwing; it falls back to an empty array,
            // which yields an empty list.
            var columns = defaults.TryGetValue(this.module, out var types) ? types : new ColumnType[0];
            // The Select index becomes Order, so in Acquisition ID gets 0 and ProjectNumber gets
            // 1. IsReadOnly is false only for Performance with PercentComplete or Comments. Status
            // in Performance is read-only, and so is Comments in DailyReports, because the module
            // check decides that case first.
            return columns.Select((x, i) => new ColumnDefinition { Module = this.module, ColumnType = x, Order = i, IsVisible = true,
                IsReadOnly = this.module != ModuleType.Performance || (x != ColumnType.PercentComplete && x != ColumnType.Comments) }).ToList();
        }

        /// <summary>
        /// Gets the text of a column's header: its text in the resources, else the words of its name.
        /// </summary>
        public static string GetColumnHeader(ColumnType columnType)
        {
            // The header is looked up by the enum member's name, so renaming a member changes its
            // resource key.
            return GetText(columnType.ToString());
        }

        /// <summary>
        /// Returns the same text as the static method; this instance's module plays no part.
        /// </summary>
        public string GetColumnHeaderForConfigDialog(ColumnType columnType)
        {
            return GetColumnHeader(columnType);
        }

        internal static string GetText(string name)
        {
            // The resource string is used when there is one. Otherwise underscores become spaces,
            // and a space is put between a lowercase letter (ñ and ó included) and a following
            // capital. So ProjectManager becomes Project Manager and Fecha_de_Entrega becomes
            // Fecha de Entrega. WBSItem stays as it is, because no lowercase letter comes before
            // the I.
            return CMS.ResX.CMS.ResourceManager.GetString(name, CMS.ResX.CMS.Culture) ?? Regex.Replace(name.Replace('_', ' '), "(?<=[a-zñó])(?=[A-Z])", " ");
        }
    }
}
