namespace GalteVio.Models.Demo
{
    /// <summary>
    /// Stage kinds of a demo journey (MHanhTrinhSanPham.EnumChucNang); ints so they can be case labels.
    /// </summary>
    public static class EnumChucNangMaHop
    {
        public const int NguyenLieu = 1;
        public const int CheBien = 2;
        public const int DaiLy = 3;
        public const int ThanhPham = 4;
    }
}
