namespace CMS.Model
{
    /// <summary>
    /// The special rights; a <see cref="SpecialRight"/> row carries the name, which begins with the name of its module, if any.
    /// </summary>
    public enum Rights
    {
        AcknowledgePerformance,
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
        ConcretePrint,
        CopyProjects,
        doCrossLookupRights,
        doEditCrossLookupRights,
        DownloadPhotos,
        EmailListsEdit,
        EditPerformance,
        EditPerformanceMonths,
        EditPhotos,
        EditPhotosAsClient,
        EditProjects,
        ExportProjects,
        Intranet,
        MeetingsEdit,
        MeetingsEditItems,
        MeetingsPrint,
        ParticipateInOpeningMeeting,
        PrintPhotos,
        PrintProjects,
        PrintUsers,
        ProjectOptions,
        QCEdit,
        QCPrint,
        ShowProjectOverview,
        ViewAllProjects,
        ViewProjects
    }
}
