/*
 * Response model with no members of its own; everything it carries comes from MBase.
 */
namespace GalteVio.Models.Account
{
    public class MLowLevelUserDeletion_RS: MBase
    {
    }
}
