namespace CMS.Model
{
    /// <summary>
    /// A status of to-do items.
    /// </summary>
    public class TodoStatus : OptionBase
    {

    }
}
