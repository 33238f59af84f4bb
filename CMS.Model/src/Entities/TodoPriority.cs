namespace CMS.Model
{
    /// <summary>
    /// A priority of to-do items.
    /// </summary>
    public class TodoPriority : OptionBase
    {

    }
}
