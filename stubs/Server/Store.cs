// Stand-in for the GalteVio backend: the in-memory store (seed reference data plus everything requests write).
using System.Text.Json;

namespace GalteVio.Server;

public static class Groups
{
    public const string Admin = "", NhaUngDung = "54080038-7C02-4452-A231-091D6D599815", TaiKhoanThuCap = "B7673F09-CA66-4C43-A099-748484A919AA",
        CongTacVien = "A5B04842-C225-44CE-972F-354E9AE211AC", ACT = "3E07C115-3ABC-4D9B-BB83-D6D404CEA7DA";
}

public class User
{
    public string Id, UserName, Password, HoDem, Ten, Email, SoDienThoai, ForGroup = "", ForManager, ForCompany, SoCMND, DiaChi;
    public int ForType = 1, IdTinh, IdHuyen, IdXa;
    public bool IsAdmin, Deleted;
    public bool? GioiTinh;
    public DateTime? NgaySinh;
    public DateTime DateCreated = DateTime.Now;
    public List<int> Roles = new();
    public string Scope => ForManager ?? Id;
    public string FullName => (HoDem + " " + Ten).Trim();
}

public class Company
{
    public string Owner, GioiThieuCongTy, GioiThieuTrueData, GioiThieuSelneBex, GioiThieuBaoHiem;
    public Dictionary<string, string> NhaUngDung;
    public JsonElement NhaMayCheBien;
}

public class InfoItem { public string Title, Value; public int Type; }
public class Product
{
    public string Id, Owner, Ten, GTIN, GioiThieuSanPham, NoiVeVungNguyenLieu, HanSuDung, ThongTinLo;
    public List<InfoItem> ThongTinHienThiThem = new();
    public List<string> HinhAnh = new();   // ids of its pictures in Files
}
public class Material { public string Id, Owner, Ten; }
public class Unit { public int id; public string ma, ten; public bool isNumber; }
public class Category { public int id; public string ma, ten; public List<Unit> DanhSachDonVi = new(); }
public class PackageName { public int Id; public string Ma, Ten, Owner; public int? IdReference; }
public class Region { public int id; public string ma, ten; public int? idReference; }
public class AppVersion { public int Version; public bool IsBatBuoc; public string ThongBao; }

public class TruePoint
{
    public string Id = Guid.NewGuid().ToString().ToUpper(), RFID, Owner, AssignedBy, Name, IdActived, GhiChu;
    public double Lat, Lng;
    public int? DinhDanh;
    public DateTime? DateActived;
}
public class Extra { public int IdDonVi; public string TenDonVi, GiaTri; }
public class Tag
{
    public string Rfid, Kind, ItemId, Owner, Parent, BatchId, Level;   // Kind product/material/package; Level box/carton/combo
    public int? PackageNameId;
    public List<string> Children = new();
    public List<Extra> Extras = new();
    public bool Insured, Sold;
    public DateTime? InsuredAt, SoldAt;
    public DateTime CreatedAt = DateTime.Now;
}
public class Event
{
    public string Rfid, TruePointId, UserId, DestTruePointId, CustomerId, BuyerName, BuyerPhone, BuyerEmail, BuyerAddress;
    public int Role;
    public DateTime Time = DateTime.Now;
    public double Lat, Lng;
    public bool IsXuatBan;
    public List<Extra> Extras = new();
}
public class Batch { public string Id = Guid.NewGuid().ToString().ToUpper(), TruePointId; public List<string> MaterialTags = new(), PackedTags = new(); public bool Open = true; public DateTime? ClosedAt; }
public class Customer { public string ID = Guid.NewGuid().ToString().ToUpper(), HoTen, SoDienThoai, DiaChi, Email, Scope; }
public class Card
{
    public string Id = Guid.NewGuid().ToString().ToUpper(), RFID, Ma, HoDem, Ten, CMND, SDT, Email, IssuedBy, RevokedBy;
    public List<string> Images = new();
    public DateTime IssuedAt = DateTime.Now;
    public DateTime? RevokedAt;
    public bool Revoked;
}
public class StoredFile { public string Id = Guid.NewGuid().ToString("N"), ContentType, Folder, GuidUser, FileName; public byte[] Bytes; }
public class View { public string Rfid, Device; public double Lat, Lng; public DateTime Time = DateTime.Now; }

public class Store
{
    // seed
    public AppVersion AppVersion = new();
    public List<User> Users = new();
    public List<Company> Companies = new();
    public List<Product> Products = new();
    public List<Material> Materials = new();
    public List<Category> Categories = new();
    public List<PackageName> PackageNames = new();
    public List<Region> Provinces = new(), Districts = new(), Wards = new();
    // written by requests
    public List<TruePoint> TruePoints = new();
    public Dictionary<string, Tag> Tags = new();
    public List<Event> Events = new();
    public List<Batch> Batches = new();
    public List<Customer> Customers = new();
    public List<Card> Cards = new();
    public Dictionary<string, StoredFile> Files = new();   // uploads, and the seeded product pictures
    public List<View> Views = new();

    public static Store Load(string path) =>
        JsonSerializer.Deserialize<Store>(File.ReadAllText(path), new JsonSerializerOptions { IncludeFields = true, PropertyNameCaseInsensitive = true, ReadCommentHandling = JsonCommentHandling.Skip });

    public static string Norm(string rfid) => rfid?.Trim().ToUpperInvariant();
    public User UserById(string id) => string.IsNullOrEmpty(id) ? null : Users.FirstOrDefault(u => !u.Deleted && string.Equals(u.Id, id, StringComparison.OrdinalIgnoreCase));
    public User UserByName(string name) => Users.FirstOrDefault(u => !u.Deleted && string.Equals(u.UserName, name?.Trim(), StringComparison.OrdinalIgnoreCase));
    public TruePoint PointByRfid(string rfid) => TruePoints.FirstOrDefault(p => p.RFID == Norm(rfid));
    public TruePoint PointById(string id) => TruePoints.FirstOrDefault(p => string.Equals(p.Id, id, StringComparison.OrdinalIgnoreCase));
    public Tag TagOf(string rfid) => rfid != null && Tags.TryGetValue(Norm(rfid), out var t) ? t : null;
    public Card ActiveCard(string rfid) => Cards.FirstOrDefault(c => !c.Revoked && c.RFID == Norm(rfid));
    public Company CompanyOf(string owner) => Companies.FirstOrDefault(c => c.Owner == owner) ?? Companies.FirstOrDefault();
    /// <summary>Name of a product or material id.</summary>
    public string ItemName(string id) => Products.FirstOrDefault(p => p.Id == id)?.Ten ?? Materials.FirstOrDefault(m => m.Id == id)?.Ten;
    public Unit UnitById(int id, out Category cat)
    {
        cat = Categories.FirstOrDefault(c => c.DanhSachDonVi.Any(u => u.id == id));
        return cat?.DanhSachDonVi.First(u => u.id == id);
    }
}
