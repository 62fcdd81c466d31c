using System.Threading;
using Xunit;

namespace GalteVio.Tests
{
    /// <summary>J16-J21: export, packing, packing completed, insurance, store report, from the extended-functions menu.</summary>
    [Collection("phone")]
    public class TrackingTests
    {
        const string Admin = "0A6C1E52-4A0B-4E43-9B53-0C1D7E0A0001", Owner = "0A6C1E52-4A0B-4E43-9B53-0C1D7E0A0002";
        const string Coffee = "5B1F0C3A-0000-4000-8000-000000000101";
        readonly PhoneFixture f;
        public TrackingTests(PhoneFixture f) => this.f = f;

        /// <summary>A new app and server with TruePoints AA0001 "Kho A" and AA0002 "Kho B" activated for the applicator,
        /// signed in as the applicator on the extended-functions menu.</summary>
        void Start()
        {
            f.Launch();
            f.Post("api/TrueData/UpdateRFID", $"{{\"rfiDs\":[\"AA0001\",\"AA0002\"],\"GuidUser\":\"{Admin}\"}}");
            f.Post("api/TrueData/UpdateTruePointTheoNhaUngDung", $"{{\"GuidNhaUngDung\":\"{Owner}\",\"RfiDs\":[\"AA0001\",\"AA0002\"],\"GuidUser\":\"{Admin}\"}}");
            foreach (var (tag, name) in new[] { ("AA0001", "Kho A"), ("AA0002", "Kho B") })
                f.Post("api/TrueData/ActiveTruePoint", $"{{\"GuidUser\":\"{Owner}\",\"Rfid\":\"{tag}\",\"TenDinhDanh\":\"{name}\",\"DinhDanh\":1,\"Lat\":10.7,\"Lng\":106.6}}");
            f.Do("gps 10.7 106.6", "tap BvMore", "type txtUsername nhaungdung", "type txtPassword 123456", "tap btnSignIn", "tap BvMore");
        }

        /// <summary>Opens a menu entry that needs the current TruePoint, scanning Kho A when asked.</summary>
        string Open(string entry) => f.Do("tap " + entry, "answer Close", "nfc AA0001");

        /// <summary>Tags given initial data (the coffee product) at Kho A, and imported there.</summary>
        void Stock(string recorded, string imported)
        {
            f.Post("api/TrueData/GhiDuLieuBanDau", $"{{\"GuidUser\":\"{Owner}\",\"TruePoint\":\"AA0001\",\"GuidProduct\":\"{Coffee}\",\"Rfid\":[{recorded}]}}");
            if (imported != null) f.Post("api/TrueData/NhapKho", $"{{\"Role\":23,\"GuidUser\":\"{Owner}\",\"TruePoint\":\"AA0001\",\"Rfid\":[{imported}]}}");
        }

        /// <summary>The app debounces its buttons for a second.</summary>
        static void Later() => Thread.Sleep(1100);

        [Fact]
        public void J16_ExportToATruePointInTheSystem()
        {
            Start();
            Stock("\"04A1B2C3\",\"QRTD-7\"", "\"04A1B2C3\",\"QRTD-7\"");
            Open("Export from warehouse");
            f.Do("nfc 04A1B2C3", "tap switch off", "qr https://tracking.example/hanh-trinh-san-pham/QRTD-7");
            f.Do("tap Select receiver", "tap Kho B", "tap Confirm");
            Later();
            var s = f.Do("tap button [Export from warehouse]", "tap buttonConfirm");
            Assert.Contains("alert: Notification | Exported", s);
            Assert.DoesNotContain("QRTD-7", f.Do("answer Close"));
        }

        [Fact]
        public void J16_ExportToANewCustomer()
        {
            Start();
            Stock("\"04A1B2C3\"", "\"04A1B2C3\"");
            Open("Export from warehouse");
            f.Do("nfc 04A1B2C3", "tap Select receiver", "tap Loyal customers", "tap New customer",
                "type txtName Le Thi Hoa", "type txtAddress 5 Tran Hung Dao", "type txtNumnerPhone 0912345678", "tap Confirm");
            Assert.Contains("toast: Customer added.", f.Do("answer Save"));
            Later();
            Assert.Contains("\"Le Thi Hoa\"?", f.Do("tap button [Export from warehouse]"));
            Assert.Contains("alert: Notification | Exported", f.Do("tap buttonConfirm"));
        }

        [Fact]
        public void J17_UnitPackingLinksTagsToAProduct()
        {
            Start();
            f.Do("tap Packing", "answer Close", "nfc AA0001", "tap Unit packing", "nfc 04B00001", "nfc 04B00002");
            Later();
            f.Do("tap Select product", "tap Cà phê rang xay", "tap btnConfirm", "tap buttonConfirm");
            Later();
            var s = f.Do("tap button [Confirm]", "tap buttonConfirm");
            Assert.Contains("alert: Notification | Saved successfully.", s);
            Assert.DoesNotContain("04B00001", f.Do("answer Close"));
        }

        [Fact]
        public void J18_BoxPackingPacksChildTagsUnderTheBoxTag()
        {
            Start();
            Stock("\"04C00001\",\"QRTD-8\"", null);
            f.Do("tap Packing", "answer Close", "nfc AA0001", "tap Box packing", "tap Hộp quà 6 gói", "tap btnNext");
            Later();
            f.Do("tap btnNext", "tap buttonConfirm", "nfc 04D00009");
            Later();
            f.Do("tap btnNext", "nfc 04C00001", "tap switch off", "qr https://tracking.example/hanh-trinh-san-pham/QRTD-8");
            Later();
            var s = f.Do("tap button [Confirm]", "tap buttonConfirm");
            Assert.Contains("alert: Notification | Saved successfully.", s);
            Assert.Contains("== BoxPack_SelectProductNamePage", f.Do("answer Close"));
        }

        [Fact]
        public void J19_ConfirmPackingCompleted()
        {
            Start();
            f.Post("api/TrueData/GhiDuLieuBanDau", $"{{\"GuidUser\":\"{Owner}\",\"TruePoint\":\"AA0001\",\"GuidProduct\":\"5B1F0C3A-0000-4000-8000-000000000201\",\"Rfid\":[\"04F00001\"]}}");
            f.Post("api/TrueData/NhapKhoCheBien", $"{{\"GuidUser\":\"{Owner}\",\"TruePoint\":\"AA0001\",\"Rfid\":[\"04F00001\"]}}");
            f.Post("api/TrueData/NhapKho", $"{{\"Role\":25,\"GuidUser\":\"{Owner}\",\"TruePoint\":\"AA0001\",\"GuidProduct\":\"{Coffee}\",\"Rfid\":[\"04F00002\"]}}");
            f.Do("tap btnChangeTruePoint", "nfc AA0001");
            Assert.Contains("alert: Notification | Packing is complete.", f.Do("tap Confirm packing complete", "answer Confirm"));
        }

        [Fact]
        public void J20_ActivateInsurance()
        {
            Start();
            Stock("\"04E00001\"", null);
            Open("Activate insurance");
            f.Do("nfc 04E00001");
            Later();
            Assert.Contains("alert: Notification | Insurance activated successfully.", f.Do("tap Activate"));
            Assert.DoesNotContain("04E00001", f.Do("answer Close"));
        }

        [Fact]
        public void J21_StoreQuantityReport()
        {
            Start();
            Stock("\"04E00001\",\"04E00002\"", null);
            f.Do("tap Warehouse stock report", "tap TruePoint location", "tap Kho A");
            Later();
            var s = f.Do("tap Confirm");
            Assert.Contains("label Cà phê rang xay\nlabel 2", s);
        }

        [Fact]
        public void ExportList_RefusesRepeatedReadsAndMarksTheTagsTheServerRefused()
        {
            Start();
            Stock("\"04A1B2C3\"", "\"04A1B2C3\"");
            Open("Export from warehouse");
            Assert.Contains("toast: Tag \"04A1B2C3\" has already been scanned", f.Do("nfc 04A1B2C3", "nfc 04A1B2C3"));
            f.Do("tap switch off", "qr https://tracking.example/hanh-trinh-san-pham/QRTD-9");
            Assert.Contains("toast: Tag \"QRTD-9\" has already been scanned", f.Do("qr https://tracking.example/hanh-trinh-san-pham/QRTD-9"));
            Assert.Contains("toast: Tag \"QRTD-\" is not an item tag", f.Do("qr QRTD-"));
            Assert.Contains("Please select a receiver.", f.Do("tap button [Export from warehouse]"));
            Later();
            f.Do("answer Close", "tap Select receiver", "tap Kho B", "tap Confirm");
            Later();
            Assert.Contains("[QRTD-9]", f.Do("tap button [Export from warehouse]", "tap buttonConfirm"));
            var s = f.Do("answer Close");
            Assert.Contains("QRTD-9 | \uF00D", s);
            Assert.Contains("04A1B2C3 | \uF00C", s);
        }

        [Fact]
        public void BoxPacking_ChecksNameBoxTagAndChildCountInTurn()
        {
            Start();
            Stock("\"04C00001\"", null);
            f.Do("tap Packing", "answer Close", "nfc AA0001", "tap Box packing");
            Assert.Contains("Please select a product name.", f.Do("tap btnNext"));
            Later();
            f.Do("tap buttonClose", "tap Hộp quà 6 gói", "tap btnNext");
            Later();
            f.Do("tap btnNext", "tap buttonConfirm");
            Later();
            Assert.Contains("Please scan the box tag.", f.Do("tap btnNext"));
            Later();
            f.Do("tap buttonClose", "nfc 04D00009", "tap btnNext");
            Assert.Contains("toast: Tag \"04D00009\" has already been scanned", f.Do("nfc 04D00009"));
            Later();
            Assert.Contains("The number of item tags does not match the quantity.", f.Do("nfc 04C00001", "tap button [Confirm]"));
            Later();
            f.Do("tap buttonClose", "nfc 04C00002", "tap button [Confirm]", "tap buttonConfirm");
            var s = f.Do("answer Close");
            Assert.Contains("04C00002 | \uF00D", s);
            Assert.Contains("04C00001 | \uF00C", s);
        }

        [Fact]
        public void EmptyChecks_NoLocationNoProductNothingLeftToActivate()
        {
            Start();
            Stock("\"04E00001\"", null);
            Assert.Contains("Please select a location.", f.Do("tap Warehouse stock report", "tap Confirm"));
            f.Do("tap buttonClose", "back", "tap Packing", "answer Close", "nfc AA0001", "tap Unit packing", "nfc 04B00001");
            Assert.Contains("Please select a product or ingredient.", f.Do("tap button [Confirm]"));
            Later();
            f.Do("answer Close", "back", "tap buttonConfirm", "tap Activate insurance", "nfc 04E00001");
            Later();
            f.Do("tap Activate", "answer Close");
            Later();
            Assert.Contains("There is nothing to activate.", f.Do("tap Activate"));
        }
    }
}
