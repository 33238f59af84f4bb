namespace CMS.Model
{
    /// <summary>
    /// An item of a meeting that has to be done.
    /// </summary>
    public class MeetingTodoItem : MeetingItemBase
    {

    }
}
