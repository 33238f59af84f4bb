namespace CMS.Model
{
    /// <summary>
    /// A drawing of a sending.
    /// </summary>
    public class SendingDrawing
    {
        public int ID { get; set; }

        public virtual Drawing Drawing { get; set; }

        /// <summary>
        /// The version of the drawing that is sent.
        /// </summary>
        public virtual DrawingVersion DrawingVersion { get; set; }
    }
}
