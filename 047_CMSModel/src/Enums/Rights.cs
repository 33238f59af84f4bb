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
        ArchiveDrawings,
        ConcreteAdd,
        ConcreteDelete,
        ConcreteEdit,
        ConcretePrint,
        CopyProjects,
        doCrossLookupRights,
        doEditCrossLookupRights,
        DownloadDrawings,
        DownloadPhotos,
        EditDeficiencies,
        EditDeficienciesAsClient,
        EditDrawings,
        EditPerformance,
        EditPerformanceMonths,
        EditPhotos,
        EditPhotosAsClient,
        EditProjects,
        EditSendingSlips,
        ExportProjects,
        Intranet,
        MeetingsEdit,
        MeetingsEditItems,
        MeetingsPrint,
        ParticipateInOpeningMeeting,
        PrintDeficiencies,
        PrintDrawings,
        PrintPhotos,
        PrintProjects,
        PrintUsers,
        ProjectOptions,
        ShowProjectOverview,
        ViewAllProjects,
        ViewProjects
    }
}
