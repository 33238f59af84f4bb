namespace CMS.Model
{
    /// <summary>
    /// The special rights; a <see cref="SpecialRight"/> row carries the name, which begins with the name of its module, if any.
    /// </summary>
    public enum Rights
    {
        ArchiveDrawings,
        ConcreteAdd,
        ConcreteDelete,
        ConcreteEdit,
        doCrossLookupRights,
        doEditCrossLookupRights,
        DownloadDrawings,
        DownloadPhotos,
        EditDeficiencies,
        EditDeficienciesAsClient,
        EditDrawings,
        EditPerformance,
        EditPhotos,
        EditPhotosAsClient,
        EditSendingSlips,
        Intranet,
        ParticipateInOpeningMeeting,
        PrintDeficiencies,
        PrintDrawings,
        PrintPhotos,
        ProjectOptions,
        ViewAllProjects,
        ViewProjects
    }
}
