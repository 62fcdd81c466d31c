namespace GalteVio.Service.Interface
{
    /// <summary>
    /// Whether the device's location service (GPS) is switched on.
    /// </summary>
    public interface IDeviceLocation
    {
        bool isGpsAvailable();
    }
}
