// Stand-in for the GalteVio backend: config look-ups, accounts, roles and the address lists.
using System.Globalization;
using System.Text;

namespace GalteVio.Server;

public static class Accounts
{
    static object Info(User u) => new
    {
        u.Id, u.UserName, Alias = (string)null, Pwd = (string)null, HoDem = u.HoDem ?? "", Ten = u.Ten ?? "", u.ForCompany, u.ForManager,
        u.ForGroup, SoDienThoai = u.SoDienThoai ?? "", u.Email, u.ForType, DateCreated = (DateTime?)u.DateCreated, u.IsAdmin
    };

    /// <summary>First free user name: the name itself, else the name with the smallest free number.</summary>
    static string FreeName(Store st, string name)
    {
        if (st.UserByName(name) == null) return name;
        for (int n = 1; ; n++) if (st.UserByName(name + n) == null) return name + n;
    }

    static string Plain(string s) => new string((s ?? "").Replace('đ', 'd').Replace('Đ', 'D').Normalize(NormalizationForm.FormD)
        .Where(ch => CharUnicodeInfo.GetUnicodeCategory(ch) != UnicodeCategory.NonSpacingMark).ToArray()).ToLowerInvariant();

    static object Regions(Ctx c, IEnumerable<Region> list) =>
        Api.Ok("Data", list.Where(r => string.IsNullOrWhiteSpace(c.S("ten")) || Plain(r.ten).Contains(Plain(c.S("ten").Trim()))).ToList());

    public static void Map(Api api)
    {
        // Start-up look-ups (no route in the app's repo): every base points back at this server.
        api.Post("/api/Config/GetDomain", c => Api.Ok("Data", new[] { 1, 2, 3 }.Select(t => new { Url = c.Base, Type = t }).ToList()));
        api.Post("/api/Config/GetAppVersion", c => Api.Ok("Data", new[] { c.St.AppVersion }));

        api.Post("/api/User/Login", c =>
        {
            var u = c.St.UserByName(c.S("username"));
            return u == null || u.Password != c.S("password") ? Api.Fail("Tên đăng nhập hoặc mật khẩu không đúng", "data", null, 401)
                : Api.Ok("data", new[] { Info(u) });
        });

        api.Post("/api/User/CheckUserName", c =>
        {
            var name = c.S("UserName")?.Trim();
            if (string.IsNullOrEmpty(name)) return Api.Fail("Vui lòng nhập tên đăng nhập", "data", new List<string>());
            var free = FreeName(c.St, name);
            return free == name ? Api.Ok("data", new[] { name }) : Api.Fail("Tên đăng nhập đã tồn tại", "data", new[] { free });
        });

        api.Post("/api/User/CreateUserThuCap", c =>
        {
            var creator = c.U("guidUser");
            var name = c.S("UserName")?.Trim();
            if (creator == null) return Api.Fail("Tài khoản không tồn tại");
            if (string.IsNullOrEmpty(name) || string.IsNullOrEmpty(c.S("Password"))) return Api.Fail("Vui lòng nhập tên đăng nhập và mật khẩu");
            if (c.St.UserByName(name) != null) return Api.Fail("Tên đăng nhập đã tồn tại");
            c.St.Users.Add(new User
            {
                Id = Guid.NewGuid().ToString().ToUpper(), UserName = name, Password = c.S("Password"), HoDem = c.S("HoDem"), Ten = c.S("Ten"),
                Email = c.S("Email"), SoDienThoai = c.S("SoDienThoai"), ForGroup = Groups.TaiKhoanThuCap, ForManager = creator.Scope,
                ForCompany = creator.ForCompany ?? creator.Scope, ForType = c.I("ForType") ?? creator.ForType
            });
            return Api.Ok(message: "Tạo tài khoản thành công");
        });

        api.Post("/api/User/UpdatePassword", c =>
        {
            var u = c.U("GuidUser");
            if (u == null) return Api.Fail("Tài khoản không tồn tại");
            if (u.Password != c.S("Password")) return Api.Fail("Mật khẩu hiện tại không đúng");
            if (string.IsNullOrEmpty(c.S("NewPassword"))) return Api.Fail("Vui lòng nhập mật khẩu mới");
            if (c.S("NewPassword") != c.S("ReNewPassword")) return Api.Fail("Mật khẩu nhập lại không khớp");
            u.Password = c.S("NewPassword");
            return Api.Ok(message: "Đổi mật khẩu thành công");
        });

        api.Post("/api/User/GetListUserManager", c =>
        {
            var u = c.U("GuidUser");
            return u == null ? Api.Fail("Tài khoản không tồn tại", "data", new List<object>())
                : Api.Ok("data", c.St.Users.Where(x => !x.Deleted && x.ForManager == u.Scope && x.Id != u.Id).Select(Info).ToList());
        });

        api.Post("/api/User/DeleteUserThuCap", c =>
        {
            var boss = c.U("GuidNhaUngDung");
            var u = c.U("GuidUserThuCap");
            if (boss == null || u == null) return Api.Fail("Tài khoản không tồn tại");
            if (u.ForManager == null || u.ForManager != boss.Scope) return Api.Fail("Tài khoản không thuộc quyền quản lý");
            u.Deleted = true;
            return Api.Ok(message: "Đã vô hiệu hóa tài khoản");
        });

        // Read both as MRoleGroupUser_RS.data and MRole_RS.Data (case-insensitive client).
        api.Post("/api/User/GetRoleUser", c =>
        {
            var u = c.U("GuidUser");
            if (u == null) return Api.Fail("Tài khoản không tồn tại", "data", new List<int>());
            return u.Roles.Count == 0 ? Api.Fail("Tài khoản chưa được phân quyền", "data", new List<int>()) : Api.Ok("data", u.Roles.ToList());
        });

        api.Post("/api/User/UpdatePhanQuyen", c =>
        {
            var boss = c.U("GuidUserPhanQuyen");
            var u = c.U("guidUserThuCap");
            if (boss == null || u == null) return Api.Fail("Tài khoản không tồn tại");
            if (u.ForManager == null || u.ForManager != boss.Scope) return Api.Fail("Tài khoản không thuộc quyền quản lý");
            var roles = c.LI("Roles");
            if (roles.Count == 0) return Api.Fail("Vui lòng chọn quyền");
            u.Roles = roles.Distinct().ToList();
            return Api.Ok(message: "Cập nhật phân quyền thành công");
        });

        api.Post("/api/TrueData/RegisterCongTacVien", c =>
        {
            var name = c.S("UserName")?.Trim();
            if (string.IsNullOrEmpty(name) || string.IsNullOrEmpty(c.S("Password"))) return Api.Fail("Vui lòng nhập tên đăng nhập và mật khẩu");
            if (c.St.UserByName(name) != null) return Api.Fail("Tên đăng nhập đã tồn tại");
            c.St.Users.Add(new User
            {
                Id = Guid.NewGuid().ToString().ToUpper(), UserName = name, Password = c.S("Password"), HoDem = c.S("HoDem"), Ten = c.S("Ten"),
                SoDienThoai = c.S("SoDienThoai"), Email = c.S("Email"), GioiTinh = c.B("GioiTinh"), NgaySinh = c.T("NgaySinh"), SoCMND = c.S("SoCMND"),
                IdTinh = Math.Max(0, c.I("IdTinh") ?? 0), IdHuyen = Math.Max(0, c.I("IdHuyen") ?? 0), IdXa = Math.Max(0, c.I("phuongXa") ?? 0),
                DiaChi = c.S("DiaChi"), ForGroup = Groups.CongTacVien, Roles = new List<int> { 19 }
            });
            return Api.Ok(message: "Đăng ký thành công");
        });

        api.Post("/api/TrueData/GetDanhMucTinh", c => Regions(c, c.St.Provinces));
        api.Post("/api/TrueData/GetDanhMucHuyen", c => Regions(c, c.St.Districts.Where(d => d.idReference == c.I("idReference"))));
        api.Post("/api/TrueData/GetDanhMucXa", c => Regions(c, c.St.Wards.Where(w => w.idReference == c.I("idReference"))));
    }
}
