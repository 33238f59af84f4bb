namespace CMS.ThirdParty.WeatherAPIs
{
    /// <summary>
    /// The weather of a day that a weather service gave.
    /// </summary>
    public class WeatherDataResult : WeatherResult
    {
        public WeatherDataResult(WeatherData data) : base(true, null)
        {
            Data = data;
        }

        public WeatherData Data { get; }
    }
}
