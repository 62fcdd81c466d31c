// Stand-in for the GalteVio backend: tracking writes (initial data, processing intake, import, packing, export, insurance),
// the demo intake routes and the tag-clear route.
namespace GalteVio.Server;

public static class Tracking
{
    /// <summary>Resolves the caller and its current (activated, own) TruePoint; returns a refusal or null.</summary>
    static object Begin(Ctx c, out User u, out TruePoint p)
    {
        u = c.U("GuidUser"); p = null;
        if (u == null) return Api.Fail("Tài khoản không tồn tại");
        p = c.St.PointByRfid(c.S("TruePoint"));
        if (p == null || p.DateActived == null) return Api.Fail("Vui lòng xác thực TruePoint");
        if (!(u.IsAdmin || p.Owner == u.Id || p.Owner == u.Scope)) return Api.Fail("TruePoint không thuộc quyền quản lý của bạn");
        return null;
    }

    static string NotItem(Store st, string id) => st.PointByRfid(id) != null ? "Tem là TruePoint" : st.ActiveCard(id) != null ? "Tem là thẻ ACT" : null;
    public static IEnumerable<string> WithDescendants(Store st, string id) =>
        new[] { id }.Concat((st.TagOf(id)?.Children ?? new()).SelectMany(ch => WithDescendants(st, ch)));
    /// <summary>The tag's last placing event (not insurance) at a point.</summary>
    static Event LastAt(Store st, string id, string pointId) => st.Events.LastOrDefault(e => e.Rfid == id && e.TruePointId == pointId && e.Role != 26);
    static Batch OpenBatch(Store st, TruePoint p) => st.Batches.FirstOrDefault(b => b.Open && b.TruePointId == p.Id);

    /// <summary>Additional values of DanhSachThongTinBoSung, named "category (unit)" from the unit id.</summary>
    static List<Extra> Extras(Ctx c, out string error)
    {
        error = null;
        var list = new List<Extra>();
        foreach (var n in c.A("DanhSachThongTinBoSung"))
        {
            var x = new Ctx { Body = n, St = c.St };
            var unit = c.St.UnitById(x.I("IdDonVi") ?? 0, out var cat);
            if (unit == null) { error = "Đơn vị thông tin bổ sung không hợp lệ"; return null; }
            list.Add(new Extra { IdDonVi = unit.id, TenDonVi = $"{cat.ten} ({unit.ten})", GiaTri = x.S("GiaTri") });
        }
        return list;
    }

    static string ItemKind(Store st, string itemId, User u) =>
        st.Products.Any(x => x.Id == itemId && (u == null || x.Owner == u.Scope)) ? "product" : st.Materials.Any(x => x.Id == itemId && (u == null || x.Owner == u.Scope)) ? "material" : null;

    static void Log(Store st, IEnumerable<string> ids, int role, TruePoint p, User u, double lat, double lng, List<Extra> extras = null, Action<Event> fill = null)
    {
        foreach (var id in ids)
        {
            var e = new Event { Rfid = id, Role = role, TruePointId = p?.Id, UserId = u?.Id, Lat = lat, Lng = lng, Extras = extras ?? new() };
            fill?.Invoke(e);
            st.Events.Add(e);
        }
    }

    /// <summary>Validates every tag with check (null = accepted); a refusal listing the rejected ones, or null.</summary>
    static object Check(Ctx c, List<string> ids, Func<string, string> check, string parent = null)
    {
        if (ids.Count == 0) return Api.Fail("Không có tem");
        var bad = new Dictionary<string, string>();
        foreach (var id in ids) if (check(id) is string why) bad[id] = why;
        return bad.Count > 0 ? Api.FailTags(c, bad, parent) : null;
    }

    static object InitialData(Ctx c)
    {
        var st = c.St;
        if (Begin(c, out var u, out var p) is object err) return err;
        var item = c.S("GuidProduct");
        var kind = ItemKind(st, item, u);
        if (kind == null) return Api.Fail("Vui lòng chọn sản phẩm hoặc nguyên liệu");
        var extras = Extras(c, out var ex);
        if (ex != null) return Api.Fail(ex);
        var ids = c.Ids("Rfid");
        if (Check(c, ids, id => NotItem(st, id) ?? (st.TagOf(id) != null ? "Tem đã được ghi dữ liệu" : null)) is object bad) return bad;
        foreach (var id in ids) st.Tags[id] = new Tag { Rfid = id, Kind = kind, ItemId = item, Owner = u.Scope, Extras = extras };
        Log(st, ids, 27, p, u, c.D("lat") ?? 0, c.D("lng") ?? 0, extras);
        return Api.Ok(message: "Ghi dữ liệu thành công");
    }

    static object ProducingIntake(Ctx c)
    {
        var st = c.St;
        if (Begin(c, out var u, out var p) is object err) return err;
        var b = OpenBatch(st, p);
        if (b != null && b.PackedTags.Count > 0) return Api.Fail("Vui lòng xác nhận hoàn thành đóng gói trước");
        var ids = c.Ids("Rfid");
        if (Check(c, ids, id => NotItem(st, id) ?? (st.TagOf(id) is not Tag t ? "Tem chưa được ghi dữ liệu" : t.Kind != "material" ? "Tem không phải nguyên liệu"
            : t.BatchId != null ? "Nguyên liệu đã được nhập kho chế biến" : t.Sold ? "Sản phẩm đã bán" : null)) is object bad) return bad;
        if (b == null) st.Batches.Add(b = new Batch { TruePointId = p.Id });
        foreach (var id in ids) { st.TagOf(id).BatchId = b.Id; b.MaterialTags.Add(id); }
        Log(st, ids, 28, p, u, c.D("lat") ?? 0, c.D("lng") ?? 0);
        return Api.Ok(message: "Nhập kho chế biến thành công");
    }

    static object Import(Ctx c)
    {
        var st = c.St;
        if (Begin(c, out var u, out var p) is object err) return err;
        var ids = c.Ids("Rfid");
        if (Check(c, ids, id => NotItem(st, id) ?? (st.TagOf(id) is not Tag t ? "Tem chưa được ghi dữ liệu" : t.Sold ? "Sản phẩm đã bán"
            : LastAt(st, id, p.Id) is Event e && e.Role != 24 ? "Tem đã có trong kho tại TruePoint này" : null)) is object bad) return bad;
        Log(st, ids.SelectMany(id => WithDescendants(st, id)).Distinct(), 23, p, u, c.D("lat") ?? 0, c.D("lng") ?? 0);
        return Api.Ok(message: "Nhập kho thành công");
    }

    static object UnitPacking(Ctx c)
    {
        var st = c.St;
        if (Begin(c, out var u, out var p) is object err) return err;
        var item = c.S("GuidProduct");
        var kind = ItemKind(st, item, u);
        if (kind == null) return Api.Fail("Vui lòng chọn sản phẩm");
        var extras = Extras(c, out var ex);
        if (ex != null) return Api.Fail(ex);
        var ids = c.Ids("Rfid");
        if (Check(c, ids, id => NotItem(st, id) ?? (st.TagOf(id) is not Tag t ? null : t.Kind == "package" || t.ItemId != item ? "Tem đã gắn với sản phẩm khác"
            : st.Events.Any(e => e.Rfid == id && e.Role == 25) ? "Tem đã được đóng gói" : null)) is object bad) return bad;
        var b = OpenBatch(st, p);
        foreach (var id in ids)
        {
            var t = st.TagOf(id) ?? (st.Tags[id] = new Tag { Rfid = id, Kind = kind, ItemId = item, Owner = u.Scope });
            t.Extras = t.Extras.Concat(extras).ToList();
            if (b != null) { t.BatchId = b.Id; b.PackedTags.Add(id); }
        }
        Log(st, ids, 25, p, u, c.D("lat") ?? 0, c.D("lng") ?? 0, extras);
        return Api.Ok(message: "Đóng gói thành công");
    }

    /// <summary>Packs RfiDs under RfiD_CapDo as a box, carton or combo.</summary>
    static object Pack(Ctx c, User u, TruePoint p, string level, int? nameId)
    {
        var st = c.St;
        var parent = c.Id(c.S("RfiD_CapDo"));
        if (string.IsNullOrEmpty(parent)) return Api.Fail("Vui lòng quét tem đóng gói");
        var ids = c.Ids("RfiDs");
        if (ids.Count == 0) return Api.Fail("Không có tem");
        if (Check(c, ids.Append(parent).Distinct().ToList(), id => id == parent
            ? NotItem(st, id) ?? (st.TagOf(id) != null ? "Tem đóng gói đã được sử dụng" : ids.Contains(id) ? "Tem đóng gói trùng tem sản phẩm" : null)
            : NotItem(st, id) ?? (st.TagOf(id) is not Tag t ? "Tem chưa được ghi dữ liệu" : t.Parent != null ? "Tem đã được đóng gói"
                : t.Sold ? "Sản phẩm đã bán" : level == "carton" && t.Level != "box" ? "Tem không phải hộp" : null), parent) is object bad) return bad;
        st.Tags[parent] = new Tag { Rfid = parent, Kind = "package", ItemId = st.TagOf(ids[0]).ItemId, Owner = u.Scope, Level = level, PackageNameId = nameId, Children = ids };
        foreach (var id in ids) st.TagOf(id).Parent = parent;
        Log(st, new[] { parent }, 25, p, u, c.D("lat") ?? p.Lat, c.D("lng") ?? p.Lng);
        return Api.Ok(message: "Đóng gói thành công");
    }

    static object Export(Ctx c)
    {
        var st = c.St;
        if (Begin(c, out var u, out var p) is object err) return err;
        var ids = c.Ids("Rfid");
        if (Check(c, ids, id => NotItem(st, id) ?? (st.TagOf(id) is not Tag t ? "Tem chưa được ghi dữ liệu" : t.Sold ? "Sản phẩm đã bán"
            : LastAt(st, id, p.Id) is not Event e || e.Role == 24 ? "Tem không có trong kho tại TruePoint này" : null)) is object bad) return bad;
        // A TruePoint receiver (a transfer) comes in GuidTruePointXuatKho, a listed customer (a sale) in GuidKhachHangXuatKho.
        var point = st.PointById(c.S("GuidTruePointXuatKho"));
        var cust = st.Customers.FirstOrDefault(k => string.Equals(k.ID, c.S("GuidKhachHangXuatKho"), StringComparison.OrdinalIgnoreCase) && k.Scope == u.Scope);
        var sale = point == null;
        if (point == null && cust == null && !(c.B("IsXuatBan") == true && !string.IsNullOrWhiteSpace(c.S("HoTenNguoiMua")))) return Api.Fail("Vui lòng chọn nơi nhận");
        if (point != null && point.Id == p.Id) return Api.Fail("Nơi nhận trùng TruePoint hiện tại");
        var all = ids.SelectMany(id => WithDescendants(st, id)).Distinct().ToList();
        Log(st, all, 24, p, u, c.D("lat") ?? 0, c.D("lng") ?? 0, null, e =>
        {
            e.DestTruePointId = point?.Id; e.IsXuatBan = sale; e.CustomerId = cust?.ID;
            if (sale) { e.BuyerName = cust?.HoTen ?? c.S("HoTenNguoiMua"); e.BuyerPhone = cust?.SoDienThoai ?? c.S("SdtNguoiMua"); e.BuyerEmail = cust?.Email ?? c.S("EmailNguoiMua"); e.BuyerAddress = cust?.DiaChi ?? c.S("DiaChiNguoiMua"); }
        });
        if (sale) foreach (var id in all) { var t = st.TagOf(id); t.Sold = true; t.SoldAt = DateTime.Now; }
        return Api.Ok(message: "Xuất kho thành công");
    }

    static object Insure(Ctx c, User u, TruePoint p, List<string> ids, double lat, double lng)
    {
        var st = c.St;
        if (Check(c, ids, id => NotItem(st, id) ?? (st.TagOf(id) is not Tag t ? "Tem chưa được ghi dữ liệu" : t.Insured ? "Sản phẩm đã kích hoạt bảo hiểm" : null)) is object bad) return bad;
        var all = ids.SelectMany(id => WithDescendants(st, id)).Distinct().Where(id => !st.TagOf(id).Insured).ToList();
        foreach (var id in all) { var t = st.TagOf(id); t.Insured = true; t.InsuredAt = DateTime.Now; }
        Log(st, all, 26, p, u, lat, lng);
        return Api.Ok(message: "Kích hoạt bảo hiểm thành công");
    }

    /// <summary>Demo intake (MXuatNhapSanPham_RQ): EnumChucNang as the role, no TruePoint; GuidProduct is a GetSanPham number or a product id.</summary>
    static object DemoIntake(Ctx c)
    {
        var st = c.St;
        var u = c.U("GuidUser");
        var gp = c.S("GuidProduct");
        var prod = int.TryParse(gp, out var n) && n >= 1 && n <= st.Products.Count ? st.Products[n - 1] : st.Products.FirstOrDefault(x => x.Id == gp);
        var ids = c.Ids("RFID");
        if (Check(c, ids, id => NotItem(st, id) ?? (st.TagOf(id) == null && prod == null ? "Tem chưa được ghi dữ liệu" : st.TagOf(id)?.Sold == true ? "Sản phẩm đã bán" : null)) is object bad) return bad;
        foreach (var id in ids.Where(id => st.TagOf(id) == null)) st.Tags[id] = new Tag { Rfid = id, Kind = "product", ItemId = prod.Id, Owner = prod.Owner };
        var sale = c.B("IsXuatBan") == true;
        Log(st, ids, c.I("EnumChucNang") ?? 0, null, u, c.D("Lat") ?? 0, c.D("Lng") ?? 0, null, e => { e.IsXuatBan = sale; e.CustomerId = sale ? c.S("GuidKhachHang") : null; });
        if (sale) foreach (var id in ids) { st.TagOf(id).Sold = true; st.TagOf(id).SoldAt = DateTime.Now; }
        return Api.Ok(message: "Thành công");
    }

    /// <summary>Wipes a tag's binding, events, package links and batch links.</summary>
    static object Clear(Ctx c)
    {
        var st = c.St;
        var t = st.TagOf(c.S("truedata_id"));
        if (t == null) return Api.Fail("Tem không có dữ liệu", code: 404);
        st.Events.RemoveAll(e => e.Rfid == t.Rfid);
        if (st.TagOf(t.Parent) is Tag par) par.Children.Remove(t.Rfid);
        foreach (var ch in t.Children) if (st.TagOf(ch) is Tag k) k.Parent = null;
        foreach (var b in st.Batches) { b.MaterialTags.Remove(t.Rfid); b.PackedTags.Remove(t.Rfid); }
        st.Tags.Remove(t.Rfid);
        return Api.Ok(message: "Đã xóa dữ liệu tem");
    }

    public static void Map(Api api)
    {
        api.Post("/api/TrueData/GhiDuLieuBanDau", InitialData);
        api.Post("/api/TrueData/KiemTraNhapKhoCheBien", c =>
            Begin(c, out _, out var p) ?? (OpenBatch(c.St, p) is Batch b && b.PackedTags.Count > 0 ? Api.Fail("Vui lòng xác nhận hoàn thành đóng gói trước") : Api.Ok()));
        api.Post("/api/TrueData/NhapKhoCheBien", ProducingIntake);
        api.Post("/api/TrueData/NhapKho", c => c.I("Role") switch
        {
            23 => Import(c),
            25 => UnitPacking(c),
            null when c.I("EnumChucNang") != null => DemoIntake(c),
            _ => Api.Fail("Dữ liệu không hợp lệ")
        });
        api.Post("/api/TrueData/DongGoi", c =>
        {
            if (c.Body is not System.Text.Json.Nodes.JsonObject || c.B("IsBox") != true) return Api.Fail("Dữ liệu không hợp lệ");
            return Begin(c, out var u, out var p) ?? Pack(c, u, p, c.B("IsCarton") == true ? "carton" : "box", null);
        });
        api.Post("/api/SelneBex/DongGoi", c =>
        {
            if (Begin(c, out var u, out var p) is object err) return err;
            var name = c.St.PackageNames.FirstOrDefault(x => x.Id == c.I("IdTenDongGoi") && x.Owner == u.Scope);
            if (name == null) return Api.Fail("Tên đóng gói không tồn tại");
            if (c.I("SoLuongDongGoi") != c.Ids("RfiDs").Count) return Api.Fail("Số lượng tem không khớp số lượng đóng gói");
            return Pack(c, u, p, "combo", name.Id);
        });
        api.Post("/api/TrueData/XacNhanHoanThanhDongGoi", c =>
        {
            if (Begin(c, out _, out var p) is object err) return err;
            var b = OpenBatch(c.St, p);
            if (b == null || b.PackedTags.Count == 0) return Api.Fail("Chưa có sản phẩm đóng gói để xác nhận");
            b.Open = false; b.ClosedAt = DateTime.Now;
            return Api.Ok(message: "Xác nhận hoàn thành đóng gói thành công");
        });
        api.Post("/api/SelneBex/XuatKho", Export);
        api.Post("/api/TrueData/UpdateKichHoatBaoHiem", c =>
            Begin(c, out var u, out var p) ?? Insure(c, u, p, c.Ids("RfiDs"), c.D("Lat") ?? 0, c.D("Lng") ?? 0));

        // Demo routes: product list with running numbers, circulation activation (insurance without a point).
        api.Post("/api/TrueData/GetSanPham", c => Api.Ok("data", c.St.Products.Select((x, i) => new { Id = i + 1, x.Ten }).ToList()));
        api.Post("/api/TrueData/UpdateKichHoatLuuThong", c => Insure(c, c.U("GuidUser"), null, c.Ids("rfiDs"), 0, 0));
        api.Post("/api/stick/clear-data-selnebex-tag", Clear);
        api.Post("/api/stick/clear-data-truedata-tag", Clear);
    }
}
