// Stand-in for the GalteVio backend: uploads (kept in memory, served back by GET) and ACT expert cards.
namespace GalteVio.Server;

public static class Act
{
    public static string FileUrl(Ctx c, string id) => c.Base + "/api/Media/File/" + id;

    static object Card(Ctx c, Card k) => new
    {
        k.Id, k.RFID, TrangThaiThe = 0, HinhAnh = k.Images.Select(i => FileUrl(c, i)).ToList(),
        DuLieu = new[] { ("Mã số", k.Ma), ("Họ tên", (k.HoDem + " " + k.Ten).Trim()), ("CMND/CCCD", k.CMND), ("Số điện thoại", k.SDT), ("Email", k.Email) }
            .Select(x => new { TieuDe = x.Item1, GiaTri = x.Item2 }).ToList()
    };

    public static void Map(Api api)
    {
        // Multipart: text parts GuidUser, GuidCompany, FolderProject and one file part per image.
        api.App.MapPost("/api/Media/UploadFileCMND", async (HttpContext http) =>
        {
            var form = http.Request.HasFormContentType ? await http.Request.ReadFormAsync() : null;
            var files = new List<StoredFile>();
            foreach (var f in form?.Files ?? (IEnumerable<IFormFile>)Array.Empty<IFormFile>())
            {
                using var ms = new MemoryStream();
                await f.CopyToAsync(ms);
                files.Add(new StoredFile { Bytes = ms.ToArray(), ContentType = f.ContentType ?? "application/octet-stream", FileName = f.FileName, Folder = form["FolderProject"], GuidUser = form["GuidUser"] });
            }
            return Api.Write(api.Run(new Ctx { Http = http, St = api.St }, c =>
            {
                if (files.Count == 0) return Api.Fail("Không có tệp tải lên", "Data", new List<object>());
                foreach (var f in files) c.St.Files[f.Id] = f;
                return Api.Ok("Data", files.Select(f => new { f.Id, Url = FileUrl(c, f.Id), f.FileName }).ToList());
            }));
        });
        api.App.MapGet("/api/Media/File/{id}", (string id) =>
        {
            lock (api.St) return api.St.Files.TryGetValue(id, out var f) ? Results.File(f.Bytes, f.ContentType, f.FileName) : Results.NotFound();
        });

        api.Post("/api/TrueData/CapTheACT", c =>
        {
            var st = c.St;
            if (c.U("Guiduser") == null) return Api.Fail("Tài khoản không tồn tại", "Data", new List<string>());
            var rfid = c.Id(c.S("RFID"));
            if (string.IsNullOrEmpty(rfid)) return Api.Fail("Vui lòng quét thẻ", "Data", new List<string>());
            var why = st.PointByRfid(rfid) != null ? "Tem là TruePoint" : st.TagOf(rfid) != null ? "Tem đã được dùng cho sản phẩm" : st.ActiveCard(rfid) != null ? "Thẻ đã được cấp" : null;
            if (why != null) return Api.FailTags(c, new() { [rfid] = why });
            var ma = c.S("Ma")?.Trim();
            if (string.IsNullOrEmpty(ma)) return Api.Fail("Vui lòng nhập mã số", "Data", new List<string>());
            if (st.Cards.Any(k => !k.Revoked && k.Ma == ma)) return Api.Fail("Mã số đã tồn tại", "Data", new List<string>());
            var images = c.L("DanhSachHinhAnh");
            if (images.Count < 2) return Api.Fail("Vui lòng chụp ít nhất 2 ảnh", "Data", new List<string>());
            if (images.Any(i => i == null || !st.Files.ContainsKey(i))) return Api.Fail("Ảnh chưa được tải lên", "Data", new List<string>());
            var card = new Card { RFID = rfid, Ma = ma, HoDem = c.S("HoDem"), Ten = c.S("Ten"), CMND = c.S("CMND"), SDT = c.S("SDT"), Email = c.S("Email"), Images = images, IssuedBy = c.S("Guiduser") };
            st.Cards.Add(card);
            return Api.Ok("Data", new[] { card.Id }, "Cấp thẻ thành công");
        });

        api.Post("/api/TrueData/DanhSachTheACT", c => Api.Ok("Data", c.St.Cards
            .Where(k => !k.Revoked && (string.IsNullOrWhiteSpace(c.S("Ma")) || k.Ma.Contains(c.S("Ma").Trim(), StringComparison.OrdinalIgnoreCase)))
            .Select(k => Card(c, k)).ToList()));

        api.Post("/api/TrueData/ThuHoiTheACT", c =>
        {
            var card = c.St.Cards.FirstOrDefault(k => !k.Revoked && string.Equals(k.Id, c.S("Id"), StringComparison.OrdinalIgnoreCase));
            if (card == null) return Api.Fail("Không tìm thấy thẻ", "Data", new List<string>(), 404);
            card.Revoked = true; card.RevokedBy = c.S("Guiduser"); card.RevokedAt = DateTime.Now;
            return Api.Ok("Data", new[] { card.Id }, "Thu hồi thẻ thành công");
        });

        api.Post("/api/TrueData/XemTheACT", c => c.St.ActiveCard(c.S("RFID")) is Card k ? Api.Ok("Data", new[] { Card(c, k) })
            : Api.Fail("Không tìm thấy thông tin thẻ", "Data", new List<object>(), 404));
    }
}
