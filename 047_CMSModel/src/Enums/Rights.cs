namespace CMS.Model
{
    /// <summary>
    /// The special rights; a <see cref="SpecialRight"/> row carries the name, which begins with the name of its module, if any.
    /// </summary>
    public enum Rights
    {
        ConcreteAdd,
        ConcreteDelete,
        ConcreteEdit,
        ConcretePrint,
        doCrossLookupRights,
        doEditCrossLookupRights,
        DownloadPhotos,
        EditPerformance,
        EditPhotos,
        EditPhotosAsClient,
        Intranet,
        MeetingsEdit,
        MeetingsEditItems,
        MeetingsPrint,
        ParticipateInOpeningMeeting,
        PrintPhotos,
        ProjectOptions,
        ViewAllProjects,
        ViewProjects
    }
}
