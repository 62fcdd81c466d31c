namespace GalteVio.Service.Interface
{
    /// <summary>
    /// Image work done by the platform (JPEG compression, resizing, a temporary picture folder).
    /// </summary>
    public interface ICompressImages
    {
        byte[] CompressImage(byte[] path, int imageCompression = 70);
        string ReSizeImage(string path, int width, int height);
        string SaveFile(byte[] imageByte, string fileName);
        double[] GetImageSize(string fileName);
        void DeleteAllImageTemp();
        byte[] ReSizeImageByte(byte[] imageData, int width, int height, double rotation, bool isFrontCamera = false);
    }
}
