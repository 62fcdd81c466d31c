using GalteVio.Service.Interface;
using Xamarin.Essentials;

namespace GalteVio.Droid.Services.Gps
{
    /// <summary>
    /// GPS counts as available when the phone's location provider has a fix to give.
    /// </summary>
    public class DeviceLocation : IDeviceLocation
    {
        public bool isGpsAvailable()
        {
            return Geolocation.GetLastKnownLocationAsync().Result != null;
        }
    }
}
