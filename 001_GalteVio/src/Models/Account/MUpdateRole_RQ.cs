using System.Collections.Generic;

namespace GalteVio.Models.Account
{
    /// <summary>
    /// Replaces a sub-user's roles with the given ids.
    /// </summary>
    public class MUpdateRole_RQ : MBaseRequest
    {
        /// <summary>
        /// ID Người thực hiện
        /// </summary>
        public string GuidUserPhanQuyen { get; set; }

        /// <summary>
        /// ID người cần  thay đổi quyền 
        /// </summary>
        public string guidUserThuCap { get; set; }

        /// <summary>
        /// ID của các quyền
        /// </summary>
        public List<int> Roles { get; set; }
    }
}
