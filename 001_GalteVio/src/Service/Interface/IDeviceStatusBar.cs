namespace GalteVio.Service.Interface
{
    /// <summary>
    /// Height of the system status bar, in device-independent units.
    /// </summary>
    public interface IDeviceStatusBar
    {
        int GetHeight();
    }
}
