namespace GalteVio.Models.File
{
    /// <summary>
    /// One uploaded file as the server lists it.
    /// </summary>
    public class FileRequest
    {
        public string Id { get; set; }
    }
}
