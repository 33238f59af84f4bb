namespace CMS.Model
{
    /// <summary>
    /// A drawing of a sending.
    /// </summary>
    public class SendingDrawing
    {
        public int ID { get; set; }

        public Drawing Drawing { get; set; }
    }
}
