namespace GalteVio.ViewModels.Logistic
{
    /// <summary>
    /// The child export screen works as the export screen: scan the warehouse code, then collect
    /// parcel tags.
    /// </summary>
    public class VMChildExportLogistic : VMExportLogistic
    {
    }
}
