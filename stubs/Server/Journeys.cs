// Stand-in for the GalteVio backend: read models over the recorded events (full journey, latest view, stock report).
namespace GalteVio.Server;

public static class Journeys
{
    static string F(DateTime? t) => t?.ToString("dd/MM/yyyy HH:mm:ss");

    /// <summary>Display name of a tag: its item, plus the package name for packages.</summary>
    public static string TagName(Store st, Tag t) => st.ItemName(t.ItemId) + t.Level switch
    {
        "combo" => " - " + st.PackageNames.FirstOrDefault(n => n.Id == t.PackageNameId)?.Ten,
        "box" => " - Hộp", "carton" => " - Thùng", _ => ""
    };

    /// <summary>Company data of a scope owner: the seeded profile, or the owner's own contact fields.</summary>
    static Dictionary<string, string> Unit(Store st, string owner)
    {
        var co = st.Companies.FirstOrDefault(x => x.Owner == owner);
        if (co != null) return new Dictionary<string, string>(co.NhaUngDung) { ["PathLogo"] = null };
        var u = st.Users.FirstOrDefault(x => x.Id == owner);
        return new Dictionary<string, string> { ["TenNhaUngDung"] = u?.FullName, ["DiaChi"] = u?.DiaChi, ["Email"] = u?.Email, ["SoDienThoai"] = u?.SoDienThoai, ["PathLogo"] = null };
    }

    /// <summary>URLs of a product's pictures, served as uploads are.</summary>
    static List<string> Pictures(Ctx c, Product p) => p?.HinhAnh.Select(id => Act.FileUrl(c, id)).ToList() ?? new();

    /// <summary>A product's display rows, then its pictures as Type 1 rows under a Type 0 heading
    /// (the app groups Type 1 rows after a Type 0 one).</summary>
    static List<InfoItem> Rows(Ctx c, Product p)
    {
        var rows = new List<InfoItem>(p?.ThongTinHienThiThem ?? new());
        var pictures = Pictures(c, p);
        if (pictures.Count > 0) rows.Add(new InfoItem { Title = "Hình ảnh sản phẩm", Type = 0 });
        rows.AddRange(pictures.Select(u => new InfoItem { Value = u, Type = 1 }));
        return rows;
    }

    static object Stage(Store st, Tag t, Event e, bool last)
    {
        var p = st.PointById(e.TruePointId);
        var dest = st.PointById(e.DestTruePointId);
        var unit = p == null ? null : Unit(st, p.Owner);
        return new
        {
            GuidTruePoint = p?.Id, TenTruePoint = p?.Name, DinhDanhTruePoint = p?.Name, e.Role,
            TenDonVi = unit?.GetValueOrDefault("TenNhaUngDung"), DiaChi = unit?.GetValueOrDefault("DiaChi"),
            SoDienThoai = unit?.GetValueOrDefault("SoDienThoai"), Email = unit?.GetValueOrDefault("Email"), TenSanPham = TagName(st, t),
            ThoiGianNhapKho = e.Role is 24 or 26 ? null : F(e.Time), ThoiGianXuatKho = e.Role == 24 ? F(e.Time) : null,
            e.Lng, e.Lat, IsKichHoatBaoHiem = t.Insured, ThoiGianKichHoatBaoHiem = e.Role == 26 ? F(e.Time) : null,
            isXuatBan = e.IsXuatBan, ThoiGianXuatBan = e.IsXuatBan ? F(e.Time) : null,
            GuidTruePointXuatKho = dest?.Id, DinhDanhTruePointXuatKho = dest?.Name, TenTruePointXuatKho = dest?.Name ?? e.BuyerName,
            DanhSachThongTinBoSung = e.Extras, IsEnd = last,
            // the same stage as the demo journey reader names it
            EnumChucNang = e.Role, IsKichHoatLuuThong = t.Insured, ThoiGianBanHang = e.IsXuatBan ? F(e.Time) : null
        };
    }

    static object Journey(Ctx c)
    {
        var st = c.St;
        var t = st.TagOf(c.S("Rfid"));
        if (t == null) return Api.Fail("Không tìm thấy dữ liệu hành trình", "Data", null, 404);
        var prod = st.Products.FirstOrDefault(x => x.Id == t.ItemId);
        var co = st.Companies.FirstOrDefault(x => x.Owner == t.Owner);
        var events = st.Events.Where(e => e.Rfid == t.Rfid).ToList();
        var batch = st.Batches.FirstOrDefault(b => b.PackedTags.Contains(t.Rfid));
        var packer = st.PointById(events.LastOrDefault(e => e.Role == 25)?.TruePointId);
        var factory = st.Companies.FirstOrDefault(x => x.Owner == packer?.Owner)?.NhaMayCheBien;
        return Api.Ok("Data", new[] { new
        {
            ThongTinGS1 = new { TenSanPham = TagName(st, t), Gtin = prod?.GTIN, Epc = t.Rfid },
            ThongTinNhaUngDung = Unit(st, t.Owner),
            ThongTinNguyenLieu = (batch?.MaterialTags ?? new()).GroupBy(m => st.TagOf(m)?.ItemId)
                .Select(g => new { GuidNguyenLieu = g.Key, TenNguyenLieu = st.ItemName(g.Key), DanhSachTagRFID = g.ToList() }).ToList(),
            ThongTinHanhTrinh = events.Select((e, i) => Stage(st, t, e, i == events.Count - 1)).ToList(),
            ThongTinSanPhamTruyXuat = new
            {
                GioiThieuCongTy = co?.GioiThieuCongTy, prod?.GioiThieuSanPham, prod?.NoiVeVungNguyenLieu, ListHinhAnh = Pictures(c, prod),
                ListDoanPhim = new List<string>(), ThongTinLo = batch == null ? prod?.ThongTinLo : "Lô " + batch.Id[..8], prod?.HanSuDung
            },
            ThongTinNhaMayCheBien = factory is { ValueKind: System.Text.Json.JsonValueKind.Object } f ? (object)f : new { },
            ThongTinSanPham = st.Products.Where(x => x.Owner == t.Owner && x.Id != t.ItemId).Select(x => new { TenSanPham = x.Ten, PathHinhAnh = Pictures(c, x).FirstOrDefault() }).ToList(),
            ThongTinTrueData = new { GioiThieu = co?.GioiThieuTrueData },
            ThongTinSelneBex = new { GioiThieu = co?.GioiThieuSelneBex },
            ThongTinBaoHiem = new { GioiThieu = co?.GioiThieuBaoHiem },
            ThongTinVeChungToi = new { GioiThieu = co?.GioiThieuCongTy },
            ThongTinHienThiThem = Rows(c, prod),
            IsDongGoi = t.Kind == "package",
            ThongTinDongGoiSanPham = t.Children.Select((ch, i) => new { STT = i + 1, RFID = ch, TenSanPham = st.TagOf(ch) is Tag k ? TagName(st, k) : null }).ToList()
        } });
    }

    /// <summary>Latest record of a tag; logs the view so a sold tag moves from state 1 (first view) to 2.</summary>
    static object LatestView(Ctx c)
    {
        var st = c.St;
        var id = c.Id(c.S("rfid"));
        var t = st.TagOf(id);
        var last = st.Events.LastOrDefault(e => e.Rfid == id);
        var seen = t?.SoldAt is DateTime sold ? st.Views.Count(v => v.Rfid == id && v.Time >= sold) : 0;
        st.Views.Add(new View { Rfid = id, Device = c.S("tenThietBi"), Lat = c.D("lat") ?? 0, Lng = c.D("lng") ?? 0 });
        if (t == null || last == null)
            return Api.Fail("Không tìm thấy dữ liệu hành trình", "Data", new[] { new { TrangThaiHanhTrinh = -1, RFID = id, EPC = id, IsDongGoi = false, SoLuongSanPhamDongGoi = 0 } }, 404);
        var state = !t.Sold ? 0 : seen == 0 ? 1 : 2;
        var prod = st.Products.FirstOrDefault(x => x.Id == t.ItemId);
        var where = st.PointById(last.TruePointId)?.Name;
        return Api.Ok("Data", new[] { new
        {
            TrangThaiHanhTrinh = state, TenSanPham = TagName(st, t), TrangThaiSanPham = t.Sold ? "Đã bán" : "Đang lưu thông",
            GTIN = prod?.GTIN, EPC = t.Rfid, HinhAnhSanPham = Pictures(c, prod).FirstOrDefault(), RFID = t.Rfid,
            ThongBao1 = state switch { 0 => "Sản phẩm đang lưu thông", 1 => "Lần đầu xem sau khi bán", _ => $"Đã được xem {seen} lần sau khi bán" },
            ThongBao2 = t.Sold ? "Bán ngày " + F(t.SoldAt) : (t.Insured ? "Sản phẩm có bảo hiểm" : "Sản phẩm không bảo hiểm") + (where == null ? "" : " - " + where),
            ThoiGianGhiDuLieu = F(last.Time), Lng = (decimal?)(decimal)last.Lng, Lat = (decimal?)(decimal)last.Lat,
            IsDongGoi = t.Kind == "package", SoLuongSanPhamDongGoi = t.Children.Count
        } });
    }

    /// <summary>Distinct tags imported (or exported) at a TruePoint in a date range, by item and packing.</summary>
    static object StoreReport(Ctx c)
    {
        var st = c.St;
        var p = st.PointById(c.S("GuidTruePoint"));
        if (p == null) return Api.Fail("Vui lòng chọn TruePoint", "Data", null);
        var from = c.T("TuNgay")?.Date ?? DateTime.MinValue;
        var to = c.T("DenNgay")?.Date.AddDays(1) ?? DateTime.MaxValue;
        var roles = c.B("IsXuatKho") == true ? new[] { 24 } : new[] { 23, 25, 27, 28 };
        return Api.Ok("Data", st.Events.Where(e => e.TruePointId == p.Id && roles.Contains(e.Role) && e.Time >= from && e.Time < to)
            .Select(e => st.TagOf(e.Rfid)).Where(t => t != null).Distinct()
            .GroupBy(t => (t.ItemId, IdDongGoi: t.Level switch { "combo" => t.PackageNameId ?? 0, "box" => -1, "carton" => -2, _ => 0 }))
            .Select(g => new { g.Key.IdDongGoi, GuidSanPham = g.Key.ItemId, Title = TagName(st, g.First()), Value = g.Count() }).ToList());
    }

    public static void Map(Api api)
    {
        api.Post("/api/TrueData/GetThongTinHanhTrinh", Journey);
        api.Post("/api/SelneBex/GetThongTinHanhTrinh", Journey);
        api.Post("/api/TrueData/ViewThongTinHanhTrinh", LatestView);
        api.Post("/api/TrueData/GetThongTinKho", StoreReport);
    }
}
