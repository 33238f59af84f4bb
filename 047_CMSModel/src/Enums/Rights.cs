namespace CMS.Model
{
    /// <summary>
    /// The special rights; a <see cref="SpecialRight"/> row carries the name, which begins with the name of its module, if any.
    /// </summary>
    public enum Rights
    {
        AddressesEdit,
        AddressesEditCompanyCertificates,
        AddressesEditEmployeeCertificates,
        AddressesEditEmployeeData,
        AddressesEditEmployeePrivateData,
        AddressesEditProjectAssignments,
        AddressesPrint,
        ConcreteAdd,
        ConcreteDelete,
        ConcreteEdit,
        doCrossLookupRights,
        doEditCrossLookupRights,
        DownloadPhotos,
        EditPerformance,
        EditPhotos,
        EditPhotosAsClient,
        Intranet,
        ParticipateInOpeningMeeting,
        PrintPhotos,
        ProjectOptions,
        ViewAllProjects,
        ViewProjects
    }
}
