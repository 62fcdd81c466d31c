namespace GalteVio.Common.Strings
{
    public static class Constant
    {
        /// <summary>
        /// Prefix of the images embedded in the app assembly (GalteVio.Resources.Images.NAME).
        /// </summary>
        public const string PathImageEmbedded = "GalteVio.Resources.Images.";
    }
}
