/*
 * FileRequest_RQ sends GuidUser and GuidCompany, with FolderProject defaulting to "TrueData", and
 * FileRequest_RS lists FileRequest entries.
 */
using System.Collections.Generic;

namespace GalteVio.Models.File
{
    public class FileRequest_RQ
    {
        public string GuidUser { get; set; }
        public string GuidCompany { get; set; }
        public string FolderProject { get; set; } = "TrueData";
    }
    public class FileRequest_RS : MBase
    {
        public List<FileRequest> Data { get; set; }
    }
}
