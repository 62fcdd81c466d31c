// Stand-in for the GalteVio backend: TruePoints (register, grant, activate, authenticate, list), customers and the catalogue.
namespace GalteVio.Server;

public static class TruePoints
{
    static object Item(string id, string ten, bool? cap = null) => new { Id = id, Ten = ten, IsCapTruePoint = cap };
    static object Auth(TruePoint p) => new
    {
        p.Id, p.RFID, ForNhaUngDung = p.Owner, DinhDanh = p.Name, Lng = (decimal?)(decimal)p.Lng, Lat = (decimal?)(decimal)p.Lat, p.IdActived, p.DateActived, p.GhiChu
    };
    static bool Owns(User u, TruePoint p) => u.IsAdmin || p.Owner == u.Id || p.Owner == u.Scope;

    public static void Map(Api api)
    {
        api.Post("/api/TrueData/UpdateRFID", c =>
        {
            var ids = c.Ids("rfiDs");
            if (ids.Count == 0) return Api.Fail("Không có tem", "data", new List<object>());
            var bad = new Dictionary<string, string>();
            foreach (var id in ids)
                if (c.St.PointByRfid(id) != null) bad[id] = "Tem đã là TruePoint";
                else if (c.St.TagOf(id) != null) bad[id] = "Tem đã được dùng cho sản phẩm";
                else if (c.St.ActiveCard(id) != null) bad[id] = "Tem đã được dùng cho thẻ ACT";
            if (bad.Count > 0) return Api.FailTags(c, bad);
            var added = ids.Select(id => new TruePoint { RFID = id }).ToList();
            c.St.TruePoints.AddRange(added);
            return Api.Ok("data", added.Select(p => Item(p.Id, p.RFID, false)).ToList());
        });

        api.Post("/api/TrueData/GetDanhSachNhaUngDungGiaiPhap", c => Api.Ok("data", c.St.Users.Where(u => !u.Deleted && u.ForGroup == Groups.NhaUngDung)
            .Select(u => Item(u.Id, c.St.CompanyOf(u.Id)?.NhaUngDung?.GetValueOrDefault("TenNhaUngDung") ?? u.FullName, c.St.TruePoints.Any(p => p.Owner == u.Id))).ToList()));
        api.Post("/api/TrueData/GetDanhSachCongTacVien", c => Api.Ok("data", c.St.Users.Where(u => !u.Deleted && u.ForGroup == Groups.CongTacVien)
            .Select(u => Item(u.Id, u.FullName, c.St.TruePoints.Any(p => p.Owner == u.Id))).ToList()));

        api.Post("/api/TrueData/UpdateTruePointTheoNhaUngDung", c =>
        {
            var owner = c.U("GuidNhaUngDung");
            if (owner == null || owner.ForGroup != Groups.NhaUngDung) return Api.Fail("Vui lòng chọn nhà ứng dụng giải pháp");
            var ids = c.Ids("RfiDs");
            if (ids.Count == 0) return Api.Fail("Không có tem");
            var bad = new Dictionary<string, string>();
            foreach (var id in ids)
            {
                var p = c.St.PointByRfid(id);
                if (p == null) bad[id] = "Tem chưa được đăng ký TruePoint";
                else if (p.Owner != null && p.Owner != owner.Id) bad[id] = "TruePoint đã được cấp cho đơn vị khác";
                else if (p.DateActived != null) bad[id] = "TruePoint đã được kích hoạt";
            }
            if (bad.Count > 0) return Api.FailTags(c, bad);
            foreach (var id in ids) { var p = c.St.PointByRfid(id); p.Owner = owner.Id; p.AssignedBy = c.S("GuidUser"); }
            return Api.Ok("data", new List<object>(), "Cấp TruePoint thành công");
        });

        api.Post("/api/TrueData/UpdateTruePointTheoCongTacVien", c =>
        {
            var ctv = c.U("GuidCongTacVien");
            var id = c.Id(c.S("RFID"));
            if (ctv == null || ctv.ForGroup != Groups.CongTacVien) return Api.Fail("Vui lòng chọn cộng tác viên");
            if (string.IsNullOrEmpty(id)) return Api.Fail("Không có tem");
            if (c.St.TruePoints.Any(p => p.Owner == ctv.Id)) return Api.Fail("Cộng tác viên đã được cấp TruePoint");
            var tp = c.St.PointByRfid(id);
            if (tp == null) return Api.FailTags(c, new() { [id] = "Tem chưa được đăng ký TruePoint" });
            if (tp.Owner != null) return Api.FailTags(c, new() { [id] = "TruePoint đã được cấp" });
            tp.Owner = ctv.Id; tp.AssignedBy = c.S("GuidUser");
            return Api.Ok("data", new List<object>(), "Cấp TruePoint thành công");
        });

        api.Post("/api/TrueData/ActiveTruePoint", c =>
        {
            var u = c.U("GuidUser");
            if (u == null) return Api.Fail("Tài khoản không tồn tại");
            var p = c.St.PointByRfid(c.S("Rfid"));
            if (p == null) return Api.Fail("Tem không phải TruePoint");
            if (p.Owner == null) return Api.Fail("TruePoint chưa được cấp cho đơn vị nào");
            if (!Owns(u, p)) return Api.Fail("TruePoint không thuộc quyền quản lý của bạn");
            if (p.DateActived != null) return Api.Fail("TruePoint đã được kích hoạt");
            if (string.IsNullOrWhiteSpace(c.S("TenDinhDanh"))) return Api.Fail("Vui lòng nhập tên định danh");
            p.Name = c.S("TenDinhDanh").Trim(); p.DinhDanh = c.I("DinhDanh"); p.Lat = c.D("Lat") ?? 0; p.Lng = c.D("Lng") ?? 0;
            p.IdActived = u.Id; p.DateActived = DateTime.Now;
            return Api.Ok(message: "Kích hoạt TruePoint thành công");
        });

        api.Post("/api/TrueData/AuthenticationTruepoint", c =>
        {
            var u = c.U("GuidUser");
            if (u == null) return Api.Fail("Tài khoản không tồn tại", "Data", new List<object>());
            var p = c.St.PointByRfid(c.S("Rfid"));
            if (p == null) return Api.Fail("Tem không phải TruePoint", "Data", new List<object>());
            if (p.DateActived == null) return Api.Fail("TruePoint chưa được kích hoạt", "Data", new List<object>());
            if (!Owns(u, p)) return Api.Fail("TruePoint không thuộc quyền quản lý của bạn", "Data", new List<object>());
            return Api.Ok("Data", new[] { Auth(p) });
        });

        api.Post("/api/TrueData/GetTruePointXemThongTinKho", c =>
        {
            var u = c.U("GuidUser");
            return u == null ? Api.Fail("Tài khoản không tồn tại", "data", new List<object>())
                : Api.Ok("data", c.St.TruePoints.Where(p => p.DateActived != null && (p.Owner == u.Scope || p.Owner == u.Id)).Select(p => Item(p.Id, p.Name)).ToList());
        });

        api.Post("/api/SelneBex/GetDanhSachTruePointNhaUngDungGiaiPhap", c =>
        {
            var u = c.U("GuidUser");
            if (u == null) return Api.Fail("Tài khoản không tồn tại", "data", new List<object>());
            var cur = Store.Norm(c.S("TruePoint"));
            return Api.Ok("data", c.St.TruePoints.Where(p => p.DateActived != null && p.RFID != cur)
                .OrderBy(p => p.Owner == u.Scope ? 0 : 1).Select(p => Item(p.Id, p.Name)).ToList());
        });

        // Customers of the caller's scope.
        api.Post("/api/SelneBex/GetDanhSachKhachHangNhaUngDungGiaiPhap", c =>
        {
            var u = c.U("GuidUser");
            return u == null ? Api.Fail("Tài khoản không tồn tại", "Data", new List<object>())
                : Api.Ok("Data", c.St.Customers.Where(k => k.Scope == u.Scope).Select(k => new { k.ID, k.HoTen, k.SoDienThoai, k.DiaChi, k.Email }).ToList());
        });
        api.Post("/api/SelneBex/UpdateKhachHangXuatKho", c =>
        {
            var u = c.U("GuidUser");
            if (u == null) return Api.Fail("Tài khoản không tồn tại");
            if (string.IsNullOrWhiteSpace(c.S("HoTen"))) return Api.Fail("Vui lòng nhập họ tên khách hàng");
            c.St.Customers.Add(new Customer { HoTen = c.S("HoTen").Trim(), SoDienThoai = c.S("SoDienThoai"), Email = c.S("Email"), DiaChi = c.S("DiaChi"), Scope = u.Scope });
            return Api.Ok(message: "Lưu khách hàng thành công");
        });

        // Catalogue of the caller's scope.
        api.Post("/api/TrueData/GetDanhSachSanPham", c =>
        {
            var u = c.U("GuidUser");
            return u == null ? Api.Fail("Tài khoản không tồn tại", "data", new List<object>())
                : Api.Ok("data", c.St.Products.Where(p => p.Owner == u.Scope).Select(p => Item(p.Id, p.Ten)).ToList());
        });
        api.Post("/api/TrueData/GetDanhSachNguyenLieu", c =>
        {
            var u = c.U("GuidUser");
            return u == null ? Api.Fail("Tài khoản không tồn tại", "data", new List<object>())
                : Api.Ok("data", c.St.Materials.Where(m => m.Owner == u.Scope).Select(m => Item(m.Id, m.Ten)).ToList());
        });
        api.Post("/api/TrueData/GetDanhMucThongTinBoSung", c => Api.Ok("Data", c.St.Categories));
        api.Post("/api/SelneBex/GetDanhSachTenDongGoi", c =>
        {
            var u = c.U("GuidUser");
            return u == null ? Api.Fail("Tài khoản không tồn tại", "Data", new List<object>())
                : Api.Ok("Data", c.St.PackageNames.Where(n => n.Owner == u.Scope).Select(n => new { n.Id, n.Ma, n.Ten, n.IdReference }).ToList());
        });
    }
}
