namespace CMS.Model
{
    /// <summary>
    /// The special rights; a <see cref="SpecialRight"/> row carries the name, which begins with the name of its module, if any.
    /// </summary>
    public enum Rights
    {
        AcknowledgePerformance,
        AcquisitionEdit,
        AcquisitionPrint,
        AddressesEdit,
        AddressesEditCompanyCertificates,
        AddressesEditEmployeeCertificates,
        AddressesEditEmployeeData,
        AddressesEditEmployeePrivateData,
        AddressesEditProjectAssignments,
        AddressesPrint,
        Administration,
        ConcreteAdd,
        ConcreteDelete,
        ConcreteEdit,
        CopyProjects,
        DailyReportsEdit,
        DailyReportsEditAsClient,
        DailyReportsPrint,
        doCrossLookupRights,
        doEditCrossLookupRights,
        DownloadPhotos,
        EditPerformance,
        EditPerformanceMonths,
        EditPhotos,
        EditPhotosAsClient,
        EditProjects,
        ExportProjects,
        Intranet,
        LinksEdit,
        LinksPrint,
        ParticipateInOpeningMeeting,
        PrintPhotos,
        PrintProjects,
        PrintUsers,
        ProjectOptions,
        ShowProjectOverview,
        TimeEdit,
        TimeEditAsAdmin,
        TimePrint,
        TodoEdit,
        TodoPrint,
        ViewAllProjects,
        ViewProjects
    }
}
