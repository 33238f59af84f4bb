namespace CMS.ThirdParty.WeatherAPIs
{
    /// <summary>
    /// A place a weather service knows; Location names it to the service.
    /// </summary>
    public class WeatherLocation
    {
        public string Name { get; set; }

        public string Region { get; set; }

        public string Country { get; set; }

        public string Location { get; set; }

        public override string ToString()
        {
            return Name + ", " + Region + ", " + Country;
        }
    }
}
