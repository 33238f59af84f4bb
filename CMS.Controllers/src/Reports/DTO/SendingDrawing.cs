namespace CMS.Controllers.Reports.DTO
{
    /// <summary>
    /// A drawing of a sending, in the version sent.
    /// </summary>
    public class SendingDrawing
    {
        public string Number { get; set; }

        public string Name { get; set; }

        public string Index { get; set; }
    }
}
