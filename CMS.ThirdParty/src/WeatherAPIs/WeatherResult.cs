namespace CMS.ThirdParty.WeatherAPIs
{
    /// <summary>
    /// The answer of a weather service: whether it succeeded, else the service's message. A
    /// successful answer carries its data in a derived result.
    /// </summary>
    public class WeatherResult
    {
        public WeatherResult(bool success, string message)
        {
            Success = success;
            Message = message;
        }

        public bool Success { get; }

        public string Message { get; }
    }
}
