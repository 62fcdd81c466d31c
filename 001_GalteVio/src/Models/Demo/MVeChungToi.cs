namespace GalteVio.Models.Demo
{
    /// <summary>
    /// "About us" part of the demo journey answer.
    /// </summary>
    public class MVeChungToi
    {
    }
}
