namespace CMS.ThirdParty.WeatherAPIs
{
    /// <summary>
    /// The weather of one day at one place.
    /// </summary>
    public class WeatherData
    {
        /// <summary>
        /// Gets or sets the lowest temperature, in °C.
        /// </summary>
        public double MinTemp { get; set; }

        /// <summary>
        /// Gets or sets the highest temperature, in °C.
        /// </summary>
        public double MaxTemp { get; set; }

        /// <summary>
        /// Gets or sets the precipitation of the day, in mm.
        /// </summary>
        public double Precipitation { get; set; }

        /// <summary>
        /// Gets or sets the highest wind speed, in km/h.
        /// </summary>
        public double WindSpeed { get; set; }

        /// <summary>
        /// Gets or sets the weather in words, e.g. "Sunny".
        /// </summary>
        public string Conditions { get; set; }
    }
}
