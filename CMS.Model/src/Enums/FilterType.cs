/*
 * Lists every filter a module panel can offer, one member per filter field.
 */
namespace CMS.Model
{
    /// <summary>
    /// The filters of the module panels; a <see cref="FilterDefinition"/> keeps the ones the user shows.
    /// </summary>
    public enum FilterType
    {
        /// <summary>
        /// Members take the numbers from 0 upward in this order, Area 0 to WBSItem 43. A member put
        /// in between shifts every number after it, and any number already kept for a filter then
        /// names another one.
        /// </summary>
        Area,
        AwardedCompany,
        BuildingType,
        Category,
        Causer,
        CauserStatus,
        CheckedBy,
        Client,
        Company,
        ConcreteCuring,
        ConcreteType,
        ConstructionElement,
        Contract,
        ContractType,
        CostAccount,
        Country,
        CreatedBy,
        Date,
        DeficiencyType,
        Designer,
        DesignPhase,
        DesignState,
        DrawingKind,
        DrawingType,
        Field,
        Location,
        Machine,
        Material,
        MonitoringClass,
        Occasion,
        PhotoTaken,
        PressureStrengthClass,
        Priority,
        Project,
        ProjectManager,
        Region,
        Responsible,
        Status,
        Supplier,
        TenderType,
        TodoStatus,
        Town,
        Usage,
        WBSItem
    }
}
