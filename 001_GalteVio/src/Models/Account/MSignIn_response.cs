/*
 * Response model extending MBase whose lowercase data lists MSignInData_Response entries.
 */
namespace GalteVio.Models.Account
{
    using System.Collections.Generic;

    public class MSignIn_response: MBase
    {
        public List<MSignInData_Response> data { get; set; }
    }
}
