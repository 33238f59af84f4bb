/*
 * Lists the modules of the suite, one member per module.
 */
namespace CMS.Model
{
    /// <summary>
    /// The modules of the suite; a <see cref="Module"/> row and its rights carry the name.
    /// </summary>
    public enum ModuleType
    {
        /// <summary>
        /// Members are numbered from 0 in this order, for example Users 13, Projects 14 and
        /// WeightTicket 42. A new member added at the end leaves the other numbers unchanged; one
        /// put in between shifts all that follow.
        /// </summary>
        Acquisition,
        Addresses,
        ConcreteReports,
        DailyReports,
        Deficiencies,
        Drawings,
        Emails,
        Links,
        Meetings,
        Photos,
        QC,
        Time,
        Todo,
        Users,
        Projects,
        Performance,
        Acknowledgement,
        Admin,
        Administration,
        Companies,
        Concrete,
        Configuration,
        DrawingOptions,
        EmailLists,
        Estimation,
        Historic,
        Iot,
        LetterSent,
        MeetingMinutes,
        OpportunityLog,
        OwnerDrawing,
        PermissionSetup,
        ProjectList,
        ProjectOptions,
        ProjectSupplier,
        QCTemplate,
        RecycleBin,
        Resources,
        Schedule,
        Subscription,
        SupllierLetter,
        TeamDrawing,
        WeightTicket
    }
}
