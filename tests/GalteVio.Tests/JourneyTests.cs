using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.Json.Nodes;
using GalteVio.Server;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.PixelFormats;
using Xunit;

namespace GalteVio.Tests
{
    /// <summary>Start-up, product journeys, ACT cards, about us and the update check.</summary>
    [Collection("phone")]
    public class JourneyTests
    {
        const string Admin = "0A6C1E52-4A0B-4E43-9B53-0C1D7E0A0001", Owner = "0A6C1E52-4A0B-4E43-9B53-0C1D7E0A0002";
        const string Coffee = "5B1F0C3A-0000-4000-8000-000000000101", Beans = "5B1F0C3A-0000-4000-8000-000000000201";
        const string Next = "\uF054", Previous = "\uF053", Bin = "\uF2ED", Expand = "\uF322";
        readonly PhoneFixture f;
        public JourneyTests(PhoneFixture f) => this.f = f;

        /// <summary>Server setup: TruePoints 7001 (Xưởng A) and 7002 (Kho B); material tag 04BEA001 taken
        /// into processing at 7001; product tag 04A1B2C3 packed there (with that material) and imported at 7002.</summary>
        void RecordAndImport()
        {
            Post("/api/TrueData/UpdateRFID", "{\"rfiDs\":[\"7001\",\"7002\"]}");
            Post("/api/TrueData/UpdateTruePointTheoNhaUngDung", $"{{\"GuidUser\":\"{Admin}\",\"GuidNhaUngDung\":\"{Owner}\",\"RfiDs\":[\"7001\",\"7002\"]}}");
            Post("/api/TrueData/ActiveTruePoint", $"{{\"GuidUser\":\"{Owner}\",\"Rfid\":\"7001\",\"TenDinhDanh\":\"Xưởng A\",\"Lat\":10.7,\"Lng\":106.6}}");
            Post("/api/TrueData/ActiveTruePoint", $"{{\"GuidUser\":\"{Owner}\",\"Rfid\":\"7002\",\"TenDinhDanh\":\"Kho B\",\"Lat\":10.8,\"Lng\":106.7}}");
            Ok(Post("/api/TrueData/GhiDuLieuBanDau", $"{{\"GuidUser\":\"{Owner}\",\"TruePoint\":\"7001\",\"GuidProduct\":\"{Beans}\",\"Rfid\":[\"04BEA001\"],\"lat\":10.7,\"lng\":106.6}}"));
            Ok(Post("/api/TrueData/NhapKhoCheBien", $"{{\"GuidUser\":\"{Owner}\",\"TruePoint\":\"7001\",\"Rfid\":[\"04BEA001\"],\"lat\":10.7,\"lng\":106.6}}"));
            Ok(Post("/api/TrueData/NhapKho", $"{{\"Role\":25,\"GuidUser\":\"{Owner}\",\"TruePoint\":\"7001\",\"GuidProduct\":\"{Coffee}\",\"Rfid\":[\"04A1B2C3\"],\"lat\":10.7,\"lng\":106.6}}"));
            Ok(Post("/api/TrueData/NhapKho", $"{{\"Role\":23,\"GuidUser\":\"{Owner}\",\"TruePoint\":\"7002\",\"Rfid\":[\"04A1B2C3\"],\"lat\":10.8,\"lng\":106.7}}"));
        }

        /// <summary>The server the app now talks to (the fixture's, or one started from a seed copy).</summary>
        static string Api => Environment.GetEnvironmentVariable("GALTEVIO_API").TrimEnd('/');

        static string Post(string route, string json)
        {
            using var http = new HttpClient();
            return http.PostAsync(Api + route, new StringContent(json, System.Text.Encoding.UTF8, "application/json")).Result.Content.ReadAsStringAsync().Result;
        }

        static JsonNode Json(string json) => JsonNode.Parse(json, new JsonNodeOptions { PropertyNameCaseInsensitive = true });
        static void Ok(string json) => Assert.True(Json(json)["isSuccess"].GetValue<bool>(), json);

        /// <summary>Server setup: an ACT card on tag id hex, with two uploaded ID photos.</summary>
        void IssueCard(string rfid, string code)
        {
            using var http = new HttpClient();
            using var form = new MultipartFormDataContent { { new StringContent(Admin), "GuidUser" }, { new StringContent("TrueData/ACT"), "FolderProject" } };
            for (var i = 0; i < 2; i++) form.Add(new ByteArrayContent(File.ReadAllBytes(Jpeg("id" + i))), "files", $"id{i}.jpg");
            var ids = Json(http.PostAsync(Api + "/api/Media/UploadFileCMND", form).Result.Content.ReadAsStringAsync().Result)["data"].AsArray().Select(d => d["Id"].ToString());
            Ok(Post("/api/TrueData/CapTheACT", $"{{\"RFID\":\"{rfid}\",\"Guiduser\":\"{Admin}\",\"Ma\":\"{code}\",\"HoDem\":\"Trần\",\"Ten\":\"An\",\"CMND\":\"079123456789\",\"SDT\":\"0901234567\",\"Email\":\"an@example.com\",\"DanhSachHinhAnh\":[\"{string.Join("\",\"", ids)}\"]}}"));
        }

        /// <summary>A small JPEG in the test's temp folder.</summary>
        static string Jpeg(string name)
        {
            var path = Path.Combine(Path.GetTempPath(), "galtevio-journey-tests", name + ".jpg");
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            using (var image = new Image<Rgb24>(16, 12, new Rgb24(200, 40, 40))) image.SaveAsJpeg(path);
            return path;
        }

        void SignInAsAct()
        {
            if (f.Phone.Screen().Contains("button#btnSignOut")) f.Do("tap btnSignOut", "answer Close");
            f.Do("tap BvMore", "type txtUsername act", "type txtPassword 123456", "tap btnSignIn");
        }

        /// <summary>Restarts the app against a server of its own, started from an edited copy of the seed.</summary>
        Microsoft.AspNetCore.Builder.WebApplication LaunchWithSeed(Action<JsonNode> edit)
        {
            f.Launch();
            var seed = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "seed.json")));
            edit(seed);
            var path = Path.Combine(Path.GetTempPath(), "galtevio-journey-tests", "seed-" + Guid.NewGuid().ToString("N") + ".json");
            File.WriteAllText(path, seed.ToJsonString());
            var server = ServerApp.Start(seedPath: path);
            Environment.SetEnvironmentVariable("GALTEVIO_API", server.Urls.First());
            f.Phone.Start();
            return server;
        }

        [Fact]
        public void J1_StartUpLandsOnHomeWithNoPopupLeft()
        {
            var screen = f.Launch();
            Assert.StartsWith("== MainPage", screen);
            Assert.Contains("label#lblVersion v1.0 build 1", screen);
            Assert.Contains("button#BvMore [Sign in]", screen);
            Assert.DoesNotContain("popup", screen);
        }

        [Fact]
        public void J7_ScanTagShowsLatestRecordAndItsMap()
        {
            f.Launch();
            RecordAndImport();
            var screen = f.Do("gps 10.77 106.7", "tap scanButton", "nfc 04A1B2C3");
            Assert.Contains("label Cà phê rang xay", screen);
            Assert.Contains("label 8930000000101", screen);
            Assert.Contains("Kho B", screen);
            screen = f.Do("tap View map");
            Assert.Contains("== popup MapPopupPage", screen);
            Assert.Contains("pin Cà phê rang xay (10.8, 106.7)", screen);
        }

        [Fact]
        public void J8_FullJourneyOfARecordedAndImportedTagWithItsDescriptionMaterialAndPicture()
        {
            f.Launch();
            RecordAndImport();
            var screen = f.Do("gps 10.77 106.7", "tap scanButton", "nfc 04A1B2C3", "tap Journey");
            Assert.Contains("== modal ScanProductJourneyPage", screen);
            Assert.True(screen.IndexOf("Xưởng A") < screen.IndexOf("Kho B"), screen);
            Assert.Contains("label#lblTrangThai Latest: imported to warehouse", screen);
            Assert.Contains("alert: Mô tả | Cà phê Robusta rang mộc. [Đóng]", f.Do("tap btnDescription", "screen"));
            // The seeded product picture, served as an upload is, opens in the preview.
            var picture = Api + "/api/Media/File/hinhanh-101";
            Assert.Contains($"image#@1 {picture}", screen);
            Assert.Contains($"image#img {picture}", f.Do("answer Đóng", "tap @1"));
            using (var http = new HttpClient()) Assert.Equal("image/png", http.GetAsync(picture).Result.Content.Headers.ContentType.MediaType);
            screen = f.Do("back", $"tap {Expand}", "tap Cà phê nhân 1");
            Assert.Contains("== modal JourneyWithoutScanPage\nbutton [Close]\nlabel Cà phê nhân\n", screen);
        }

        [Fact]
        public void J9_ScanAnActCardInCardMode()
        {
            f.Launch();
            IssueCard("04CA0001", "1234");
            var screen = f.Do("gps 10.77 106.7", "tap scanButton", "tap actCard", "nfc 04CA0001");
            Assert.Contains("1234", screen);
            Assert.Contains("Trần An", screen);
        }

        [Fact]
        public void J30_IssueAnActCardInThreeSteps()
        {
            f.Launch();
            SignInAsAct();
            f.Do("tap BvMore", "tap Issue ACT card", "type txtMaCV 5678", "type txtHoDem Lê", "type txtTen Bình", "type txtCMND 079000111222",
                "type txtPhone 0909000111", "type txtEmail binh@example.com", "tap btnNext");
            for (var i = 0; i < 2; i++) f.Do($"photo {Jpeg("card" + i)}", "tap btnTakePhoto", "tap @1");
            // a second read before the answer asks nothing more: one question, one card
            var screen = f.Do("tap btnNext", "nfc 04CA0002", "nfc 04CA0002", "tap Yes");
            Assert.Contains("The ACT card was issued successfully.", screen);
            screen = f.Do("tap Close");
            Assert.True(screen.StartsWith("== ACTCardProvidingStep1Page"), screen);
        }

        [Fact]
        public void J31_ListIssuedCardsAndRecallOne()
        {
            f.Launch();
            IssueCard("04CA0003", "4321");
            SignInAsAct();
            var screen = f.Do("tap BvMore", "tap ACT card list");
            Assert.Contains("4321", screen);
            screen = f.Do($"tap {Bin}", "tap Yes");
            Assert.Contains("The ACT card was recalled successfully.", screen);
            screen = f.Do("tap Close");
            Assert.DoesNotContain("4321", screen);
        }

        [Fact]
        public void J32_AboutUsPagesAndTheirPreviousNextChain()
        {
            f.Launch();
            var screen = f.Do("tap BvAboutUs", "tap btnBoiCanh");
            Assert.Contains("\"Background of birth\"", screen);
            screen = f.Do($"tap {Next}");
            Assert.Contains("== ThanhPhanThamGiaPage", screen);
            screen = f.Do($"tap {Next}");
            Assert.Contains("== SuMangPage", screen);
            screen = f.Do($"tap {Previous}");
            Assert.Contains("== ThanhPhanThamGiaPage", screen);
        }

        [Fact]
        public void J33_NewerVersionOffersTheStoreLink()
        {
            var server = LaunchWithSeed(seed => seed["AppVersion"]["Version"] = 2);
            try
            {
                var screen = f.Phone.Screen();
                Assert.Contains("== popup CustomAlerPopPopup", screen);
                screen = f.Do("tap Cập nhật");
                Assert.Contains("opened: https://play.google.com/store/apps/details?id=com.galtevio", screen);
            }
            finally { server.StopAsync().Wait(); }
        }

        [Fact]
        public void JourneyRules_StatesBySaleAndViews_SoldStatus_UnknownTagOrCode_ExtraRowsBeforeAHeading()
        {
            f.Launch();
            RecordAndImport();
            Assert.Contains("label Sản phẩm đang lưu thông", f.Do("gps 10.77 106.7", "tap scanButton", "nfc 04A1B2C3"));
            Ok(Post("/api/SelneBex/XuatKho", $"{{\"GuidUser\":\"{Owner}\",\"TruePoint\":\"7002\",\"Rfid\":[\"04A1B2C3\"],\"IsXuatBan\":true,\"HoTenNguoiMua\":\"Khách lẻ\"}}"));
            Assert.Contains("label Lần đầu xem sau khi bán", f.Do("nfc 04A1B2C3"));
            Assert.Contains("label Đã được xem 1 lần sau khi bán", f.Do("nfc 04A1B2C3"));
            Assert.Contains("label#lblTrangThai Sold", f.Do("tap Journey"));
            var screen = f.Do("back", "nfc 04FFFFFF");
            Assert.StartsWith("== ProductJourneyMainPage", screen);
            Assert.DoesNotContain("[View map]", screen);
            Assert.Contains("qr-scanner#scanView scanning", f.Do("tap IconChanged", "qr NOT-A-TAG"));
            // a product's extra rows may open with a grouped type before any heading
            var server = LaunchWithSeed(seed => seed["Products"][0]["ThongTinHienThiThem"] = JsonNode.Parse("[{\"Value\":\"<p>Nơi khô ráo</p>\",\"Type\":2}]"));
            try
            {
                RecordAndImport();
                Assert.Contains("label#lblTrangThai Latest: imported to warehouse", f.Do("gps 10.77 106.7", "tap scanButton", "nfc 04A1B2C3", "tap Journey"));
            }
            finally { server.StopAsync().Wait(); }
        }

        [Fact]
        public void ActCardRules_RecalledCardNotFound_FormChecks()
        {
            f.Launch();
            IssueCard("04CA0005", "2468");
            var id = Json(Post("/api/TrueData/DanhSachTheACT", "{}"))["data"][0]["Id"].ToString();
            Ok(Post("/api/TrueData/ThuHoiTheACT", $"{{\"Id\":\"{id}\",\"Guiduser\":\"{Admin}\"}}"));
            var screen = f.Do("gps 10.77 106.7", "tap scanButton", "tap actCard", "nfc 04CA0005");
            Assert.Contains("KHÔNG TÌM THẤY THÔNG TIN THẺ", screen);
            Assert.DoesNotContain("Trần An", screen);
            f.Do("tap btnNavBarBack");
            SignInAsAct();
            Assert.Contains("Please enter the expert code.", f.Do("tap BvMore", "tap Issue ACT card", "tap btnNext"));
            Assert.Contains("The expert code is not valid.", f.Do("tap Close", "type txtMaCV 12ab", "tap btnNext"));
            screen = f.Do("tap Close", "type txtMaCV 5678", "type txtHoDem Lê", "type txtTen Bình", "type txtCMND 079000111222",
                "type txtPhone 0909000111", "type txtEmail binh@example.com", "tap btnNext", $"photo {Jpeg("one")}", "tap btnTakePhoto", "tap @1", "tap btnNext");
            Assert.Contains("Please add at least 2 ID card photos.", screen);
        }

        [Fact]
        public void UpdateRules_RequiredHasNoLater_LaterSkipsThatVersion()
        {
            var server = LaunchWithSeed(seed => { seed["AppVersion"]["Version"] = 3; seed["AppVersion"]["IsBatBuoc"] = true; });
            try
            {
                var screen = f.Phone.Screen();
                Assert.Contains("button#buttonClose [Cập nhật]", screen);
                Assert.DoesNotContain("Để sau", screen);
            }
            finally { server.StopAsync().Wait(); }
            server = LaunchWithSeed(seed => seed["AppVersion"]["Version"] = 2);
            try
            {
                Assert.DoesNotContain("opened:", f.Do("tap Để sau"));
                f.Phone.Start();
                Assert.StartsWith("== MainPage", f.Phone.Screen());
            }
            finally { server.StopAsync().Wait(); }
        }
    }
}
