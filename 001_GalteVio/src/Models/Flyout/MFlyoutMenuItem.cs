using System;

namespace GalteVio.Models.Flyout
{
    /// <summary>
    /// A flyout menu entry; TargetType is the page it opens (none for sign-out).
    /// </summary>
    public class MFlyoutMenuItem
    {
        public int Id { get; set; }
        public string Icon { get; set; }
        public string Title { get; set; }
        public Type TargetType { get; set; }
    }
}
