/*
 * Adds no members, so it has the same Data list shape as MDanhSachTheACT_RS.
 */
namespace GalteVio.Models.ACTCard
{
    public class MXemTheACT_RS: MDanhSachTheACT_RS
    {
    }
}
