namespace CMS.Model
{
    /// <summary>
    /// An item of a list the user puts in order.
    /// </summary>
    public interface ISortableItem
    {
        int Order { get; set; }
    }
}
