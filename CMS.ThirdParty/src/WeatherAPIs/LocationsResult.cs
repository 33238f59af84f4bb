using System.Collections.Generic;

namespace CMS.ThirdParty.WeatherAPIs
{
    /// <summary>
    /// The places of a name that a weather service gave.
    /// </summary>
    public class LocationsResult : WeatherResult
    {
        public LocationsResult(List<WeatherLocation> locations) : base(true, null)
        {
            Locations = locations;
        }

        public List<WeatherLocation> Locations { get; }
    }
}
