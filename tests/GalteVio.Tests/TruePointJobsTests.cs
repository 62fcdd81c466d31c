using System.Linq;
using System.Threading;
using Xunit;

namespace GalteVio.Tests
{
    /// <summary>TruePoints (J22-J25), initial data (J13) and the imports (J14, J15), run on the phone from the home screen.</summary>
    [Collection("phone")]
    public class TruePointJobsTests
    {
        const string Applicator = "0A6C1E52-4A0B-4E43-9B53-0C1D7E0A0002";
        const string Coffee = "5B1F0C3A-0000-4000-8000-000000000101", Beans = "5B1F0C3A-0000-4000-8000-000000000201";
        const string Refused = "\uF00D", Accepted = "\uF00C";
        readonly PhoneFixture f;
        public TruePointJobsTests(PhoneFixture f) => this.f = f;

        string SignIn(string user, string password)
        {
            f.Launch();
            return f.Do("gps 10.8 106.7", "tap BvMore", "type txtUsername " + user, "type txtPassword " + password, "tap btnSignIn", "tap BvMore");
        }

        /// <summary>Setup on the server: a TruePoint registered and granted to the applicator, activated unless asked not to.</summary>
        void TruePoint(string rfid, bool activate = true)
        {
            f.Post("/api/TrueData/UpdateRFID", $"{{\"rfiDs\":[\"{rfid}\"]}}");
            f.Post("/api/TrueData/UpdateTruePointTheoNhaUngDung", $"{{\"RfiDs\":[\"{rfid}\"],\"GuidNhaUngDung\":\"{Applicator}\"}}");
            if (activate) f.Post("/api/TrueData/ActiveTruePoint", $"{{\"Rfid\":\"{rfid}\",\"TenDinhDanh\":\"Kho {rfid}\",\"GuidUser\":\"{Applicator}\"}}");
        }

        void Record(string truePoint, string item, params string[] tags) => f.Post("/api/TrueData/GhiDuLieuBanDau",
            $"{{\"GuidUser\":\"{Applicator}\",\"TruePoint\":\"{truePoint}\",\"GuidProduct\":\"{item}\",\"Rfid\":[\"{string.Join("\",\"", tags)}\"]}}");

        /// <summary>Makes the TruePoint current (the menu's change button and a scan), then opens a menu entry.</summary>
        string Open(string entry, string truePoint) => f.Do("tap btnChangeTruePoint", "nfc " + truePoint, "tap " + entry);

        [Fact]
        public void RegisterTagsIntoSystem()
        {
            SignIn("admin", "admin123");
            f.Do("tap Register TruePoint in system", "nfc 04A1", "nfc 04A2");
            Assert.Contains("alert: Notification | Saved successfully.", f.Do("tap Save"));
            Assert.DoesNotContain("04A1", f.Do("answer Close"));
            Assert.Contains("Tem đã là TruePoint", f.Post("/api/TrueData/UpdateRFID", "{\"rfiDs\":[\"04A2\"]}"));
        }

        [Fact]
        public void GrantTruePointsToApplicator()
        {
            SignIn("admin", "admin123");
            f.Post("/api/TrueData/UpdateRFID", "{\"rfiDs\":[\"04B1\"]}");
            f.Do("tap Grant TruePoint to applicator", "nfc 04B1", "tap Select applicator", "tap Công ty Nông sản Xanh");
            Assert.Contains("alert: Notification | Saved successfully.", f.Do("tap Confirm"));
            Assert.Contains("== ManagerAccountPage", f.Do("answer Close"));
        }

        [Fact]
        public void GrantTruePointToCollaborator()
        {
            SignIn("admin", "admin123");
            f.Post("/api/TrueData/UpdateRFID", "{\"rfiDs\":[\"04C1\"]}");
            f.Do("tap Grant TruePoint to collaborator", "nfc 04C1", "tap Select applicator", "tap Trần Thị Bình");
            Assert.Contains("alert: Notification | Saved successfully.", f.Do("tap Confirm"));
            f.Do("answer Đóng", "tap Grant TruePoint to collaborator", "tap Select applicator");
            Assert.Contains("'Trần Thị Bình' has already been granted", f.Do("tap Trần Thị Bình"));
        }

        [Fact]
        public void ActivateTruePoint()
        {
            SignIn("nhaungdung", "123456");
            TruePoint("04D1", activate: false);
            f.Do("tap Activate TruePoint", "nfc 04D1", "type txtNameStore Kho Thủ Đức");
            Assert.Contains("alert: Notification | Activated successfully.", f.Do("tap Activate"));
            f.Do("answer Close");
            Assert.Contains("TruePoint location: Kho Thủ Đức", f.Do("tap btnChangeTruePoint", "nfc 04D1"));
        }

        /// <summary>Initial data for two tags (a material, with an extra-info row), then their import to processing.</summary>
        [Fact]
        public void RecordInitialDataThenImportToProcessing()
        {
            SignIn("nhaungdung", "123456");
            TruePoint("04E0");
            Open("Record initial data", "04E0");
            var picker = f.Do("nfc 04E1", "nfc 04E2", "tap Select product name", "tap Ingredient", "tap Cà phê nhân", "tap Additional information");
            // The add button shows its icon before the tab's title.
            var add = picker.Split('\n').Select(l => l.Substring(l.IndexOf(' ') + 1)).Last(l => l.EndsWith(" Additional information"));
            f.Do("tap " + add, "tap Khối lượng", "type giá trị 5", "tap btnConfirm", "tap buttonConfirm");
            Assert.Contains("\"Cà phê nhân\"?", f.Do("tap Confirm"));
            Assert.Contains("alert: Notification | Saved successfully.", f.Do("tap buttonConfirm"));
            Assert.DoesNotContain("04E1", f.Do("answer Close"));
            Thread.Sleep(1000); // the page takes one tap a second
            Assert.Contains("alert: Notification | There are no tags to save.", f.Do("tap Confirm", "tap buttonConfirm"));
            Thread.Sleep(1000);
            f.Do("answer Close", "back", "tap Import to processing warehouse", "nfc 04E1", "nfc 04E2");
            Assert.Contains("alert: Notification | Saved successfully.", f.Do("tap Confirm"));
            Assert.Contains("== ManagerAccountPage", f.Do("answer Close"));
        }

        [Fact]
        public void ImportToWarehouse()
        {
            SignIn("nhaungdung", "123456");
            TruePoint("04F0"); TruePoint("04F9");
            Record("04F9", Coffee, "04F1", "04F2");
            Open("Import to warehouse", "04F0");
            f.Do("nfc 04F1", "nfc 04F2");
            Assert.Contains("alert: Notification | Saved successfully.", f.Do("tap Confirm"));
            Assert.DoesNotContain("04F1", f.Do("answer Close"));
            Thread.Sleep(1000);
            Assert.Contains("alert: Notification | There is nothing to activate.", f.Do("tap Confirm"));
        }

        static int Rows(string screen, string tag) => screen.Split('\n').Count(l => l.StartsWith("  * ") && l.Contains(tag));

        /// <summary>A second read of a tag is refused with a toast and listed once (register, grant, initial data, both imports).</summary>
        [Fact]
        public void DuplicateReadsAreListedOnce()
        {
            SignIn("admin", "admin123");
            foreach (var entry in new[] { "Register TruePoint in system", "Grant TruePoint to applicator" })
            {
                var screen = f.Do("tap " + entry, "nfc 0601", "nfc 0601");
                Assert.Contains("has already been scanned", screen);
                Assert.Equal(1, Rows(screen, "0601"));
                f.Do("back");
            }
            SignIn("nhaungdung", "123456");
            TruePoint("0600");
            f.Do("tap btnChangeTruePoint", "nfc 0600");
            foreach (var entry in new[] { "Record initial data", "Import to processing warehouse" }) // import to warehouse: HeadTests.DuplicateTagReadShowsAToast
            {
                var screen = f.Do("tap " + entry, "nfc 0601", "nfc 0601");
                Assert.Contains("has already been scanned", screen);
                Assert.Equal(1, Rows(screen, "0601"));
                Thread.Sleep(1000);
                if (f.Do("back").Contains("alert:")) f.Do("answer No");
            }
        }

        /// <summary>Tags the server refuses come back marked, the others ticked (initial data, both imports).</summary>
        [Fact]
        public void RefusedTagsAreMarked()
        {
            SignIn("nhaungdung", "123456");
            TruePoint("0700"); TruePoint("0709");
            Record("0709", Coffee, "0701");
            Record("0700", Beans, "0702");
            f.Do("tap btnChangeTruePoint", "nfc 0700");
            foreach (var (entry, good, bad, refusal) in new[] { ("Import to warehouse", "0701", "07FF", "Tem chưa được ghi dữ liệu: [07FF]"),
                ("Import to processing warehouse", "0702", "07FF", "Tem chưa được ghi dữ liệu: [07FF]"), ("Record initial data", "0703", "0701", "Tem đã được ghi dữ liệu: [0701]") })
            {
                f.Do("tap " + entry, "nfc " + good, "nfc " + bad);
                if (entry == "Record initial data") f.Do("tap Select product name", "tap Cà phê rang xay", "tap btnConfirm", "tap buttonConfirm", "tap Confirm");
                var screen = f.Do(entry == "Record initial data" ? "tap buttonConfirm" : "tap Confirm");
                Assert.Contains(refusal, screen);
                screen = f.Do("answer Close");
                Assert.Contains(bad + " | " + Refused, screen);
                Assert.Contains(good + " | " + Accepted, screen);
                Thread.Sleep(1000);
                if (f.Do("back").Contains("alert:")) f.Do("answer No");
            }
        }
    }
}
