using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Android.App;
using Android.Graphics.Drawables;
using Android.Widget;
using BeldaNex;
using GalteVio.Service.Implement;
using GalteVio.ViewModels.ACTCard;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;

namespace GalteVio.Tests
{
    /// <summary>The Android head's jobs (H1-H8) on the phone, from the app's screens that use them.</summary>
    [Collection("phone")]
    public class HeadTests
    {
        const string Admin = "0A6C1E52-4A0B-4E43-9B53-0C1D7E0A0001", Applicator = "0A6C1E52-4A0B-4E43-9B53-0C1D7E0A0002";
        readonly PhoneFixture f;
        public HeadTests(PhoneFixture f) => this.f = f;

        /// <summary>A TruePoint tag registered and granted to the applicator; activated (at a place) unless told not.</summary>
        void TruePoint(string rfid, bool activate = true)
        {
            f.Post("/api/TrueData/UpdateRFID", $"{{\"rfiDs\":[\"{rfid}\"]}}");
            f.Post("/api/TrueData/UpdateTruePointTheoNhaUngDung", $"{{\"GuidNhaUngDung\":\"{Applicator}\",\"RfiDs\":[\"{rfid}\"],\"GuidUser\":\"{Admin}\"}}");
            if (activate) f.Post("/api/TrueData/ActiveTruePoint", $"{{\"GuidUser\":\"{Applicator}\",\"Rfid\":\"{rfid}\",\"TenDinhDanh\":\"Kho Thu Duc\",\"Lat\":10.85,\"Lng\":106.77}}");
        }

        void SignIn(string user) => f.Do("tap BvMore", $"type txtUsername {user}", "type txtPassword 123456", "tap btnSignIn", "tap BvMore");

        T Shown<T>(string field = null) => MainThread.Invoke(() =>
        {
            var page = f.Phone.TopPage;
            if (field != null) return (T)page.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(page);
            return Descendants(page).OfType<T>().First();
        });

        static IEnumerable<Element> Descendants(Element e) =>
            new[] { e }.Concat(((IElementController)e).LogicalChildren.SelectMany(Descendants));

        static TRenderer Renderer<TRenderer>(VisualElement e) => (TRenderer)Platform.GetRenderer(e);

        [Fact]
        public void SplashOpensHomeOffTheBackStack_StatusBarHeightFromTheActivity()
        {
            Assert.StartsWith("== MainPage", f.Launch());
            Assert.Contains("(app closed)", f.Do("back"));

            f.Launch();
            Assert.StartsWith("== ProductJourneyMainPage", f.Do("tap scanButton"));
            Assert.Equal(24, Shown<RowDefinition>("statusBarRow").Height.Value);
        }

        [Fact]
        public void DuplicateTagReadShowsAToast()
        {
            f.Launch();
            TruePoint("7A7A0001");
            SignIn("nhaungdung");
            f.Do("tap btnChangeTruePoint", "nfc 7A7A0001", "tap Import to warehouse", "nfc 04AABBCC");
            var screen = f.Do("nfc 04AABBCC");
            Assert.Contains("toast: Tag \"04AABBCC\" has already been scanned", screen);
            Assert.Single(screen.Split('\n'), l => l.Contains("04AABBCC") && l.StartsWith("  * "));
        }

        [Fact]
        public void CameraPhotoForTheActCardIsShrunkAndTurned()
        {
            var photo = Path.Combine(Path.GetTempPath(), "galtevio-head-photo.jpg");
            using (var image = new SixLabors.ImageSharp.Image<SixLabors.ImageSharp.PixelFormats.Rgba32>(4000, 3000, SixLabors.ImageSharp.Color.Parse("3366CC")))
                SixLabors.ImageSharp.ImageExtensions.SaveAsJpeg(image, photo);
            f.Launch();
            SignIn("act");
            f.Do("tap Issue ACT card", "type txtMaCV 1234", "type txtHoDem Nguyen", "type txtTen An", "type txtCMND 012345678",
                "type txtPhone 0912345678", "type txtEmail an@example.com", "tap btnNext", $"photo {photo}", "tap btnTakePhoto");
            Assert.StartsWith("== ACTCardProvidingStep2Page", f.Do("tap @1"));

            var bytes = MainThread.Invoke(() => ((VMACTCardProviding)f.Phone.TopPage.BindingContext).Images.Single().ArrayHinh);
            var info = SixLabors.ImageSharp.Image.Identify(bytes, out var format);
            Assert.Equal("JPEG", format.Name);
            Assert.Equal((720, 1280), (info.Width, info.Height));
            Assert.True(bytes.Length < new FileInfo(photo).Length);
        }

        [Fact]
        public void JourneyRecordFromATagAndItsPlaceOnTheMap()
        {
            f.Launch();
            TruePoint("7A7A0001");
            f.Post("/api/TrueData/GhiDuLieuBanDau", $"{{\"GuidUser\":\"{Applicator}\",\"TruePoint\":\"7A7A0001\",\"GuidProduct\":\"5B1F0C3A-0000-4000-8000-000000000101\",\"Rfid\":[\"04AABBCC\"],\"lat\":10.85,\"lng\":106.77}}");
            var screen = f.Do("gps 10.85 106.77", "tap scanButton", "nfc 04AABBCC");
            Assert.Contains("label Sản phẩm không bảo hiểm - Kho Thu Duc", screen);

            screen = f.Do("tap View map");
            Assert.StartsWith("== popup MapPopupPage", screen);
            Assert.Matches(@"pin Cà phê rang xay \(10\.85, 106\.77\) info: Cà phê rang xay \| \d\d/\d\d/\d{4}", screen);
            Assert.DoesNotContain("crash:", f.Do("tap Cà phê rang xay"));
        }

        [Fact]
        public void PushAndPopAreAnimated_APopupOpensAndCloses()
        {
            typeof(TransitionNavigationPageExtension).GetField("IsHas", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, false); // a fresh process
            f.Launch();
            var screen = f.Do("tap BvMore");
            Assert.StartsWith("== LoginPage", screen);
            Assert.Contains("transition: push enter_from_right exit_to_left enter_from_left exit_to_right", screen);

            Assert.StartsWith("== popup SignUpSelectionPopupPage", f.Do("tap btnSignUp"));
            Assert.StartsWith("== LoginPage", f.Do("tap btnClose"));

            screen = f.Do("tap btnNavBarBack");
            Assert.StartsWith("== MainPage", screen);
            Assert.Contains("transition: pop enter_from_left exit_to_right enter_from_right exit_to_left", screen);
        }

        [Fact]
        public void BorderlessEntryOfTheTruePointName()
        {
            f.Launch();
            TruePoint("7A7A0002", activate: false);
            SignIn("nhaungdung");
            Assert.StartsWith("== ActivatedTruePointPage", f.Do("tap Activate TruePoint", "nfc 7A7A0002"));
            var entry = Renderer<EntryRenderer>(Shown<BorderlessEntry>());
            Assert.Null(entry.Control.Background);
            Assert.Equal(new[] { 0, 0, 0, 0 }, entry.Control.Padding);

            f.Do("type txtNameStore Kho B");
            var box = Assert.IsType<GradientDrawable>(entry.Control.Background);
            Assert.Equal((0, 0), (box.StrokeWidth, (int)box.Color.A));

            // A bordered entry with no fill of its own keeps the white fill of first setup once it loses focus.
            TruePoint("7A7A0001");
            var picker = f.Do("back", "tap btnChangeTruePoint", "nfc 7A7A0001", "tap Record initial data", "nfc 04E1", "tap Select product name", "tap Ingredient", "tap Cà phê nhân", "tap Additional information");
            f.Do("tap " + picker.Split('\n').Select(l => l.Substring(l.IndexOf(' ') + 1)).Last(l => l.EndsWith(" Additional information")), "tap Khối lượng", "type giá trị 5");
            box = Assert.IsType<GradientDrawable>(Renderer<EntryRenderer>(Shown<BorderlessEntry>()).Control.Background);
            Assert.Equal("#FFFFFFFF", box.Color.ToString());
        }

        [Fact]
        public void SearchBarWithoutUnderlineInTheProvincePicker()
        {
            f.Launch();
            var screen = f.Do("tap BvMore", "tap btnSignUp", "tap btnCollaborator", "tap btnCity");
            Assert.StartsWith("== popup SelectedProvincialPopup", screen);
            var search = Renderer<SearchBarRenderer>(Shown<SearchBarNoUnline>()).Control;
            var box = Assert.IsType<GradientDrawable>(search.Background);
            Assert.Equal(5, box.CornerRadius);
            Assert.Equal("#FFF2F2F2", box.Color.ToString());
            Assert.Equal(0, ((ColorDrawable)search.FindViewById(search.Resources.GetIdentifier("android:id/search_plate", null, null)).Background).Color.A);
            var icon = search.FindViewById<ImageView>(search.Resources.GetIdentifier("android:id/search_mag_icon", null, null)).Bitmap;
            Assert.Equal((50, 50), (icon.Width, icon.Height));
            Assert.Contains(Enumerable.Range(0, 50).Select(x => icon.GetPixel(x, 25).ToString()), c => c == "#FF808080");
        }
    }
}
