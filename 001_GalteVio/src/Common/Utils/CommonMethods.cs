using GalteVio.Common.Bussiness;
using GalteVio.Enums;
using GalteVio.Models.Config;
using Plugin.NFC;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace GalteVio.Common.Utils
{
    public static class CommonMethods
    {
        /// <summary>
        /// Key sent with the start-up lookups (domain list and app version).
        /// </summary>
        private const string AppKey = "GalteVio";
        private const string ApiDomainRoute = "/api/Config/GetDomain";
        private const string ApiAppVersionRoute = "/api/Config/GetAppVersion";
        private const string SkipAppVersionKey = "SkipAppVersion";

        /// <summary>
        /// True when the device can read NFC and it is switched on; otherwise tells the user why not
        /// (on the main thread) and returns false. Callable from any thread.
        /// </summary>
        public static bool ValidateNFC()
        {
            string message = null;
            if (!CrossNFC.IsSupported || !CrossNFC.Current.IsAvailable)
                message = "DeviceNotSupportNFCMessage";
            else if (!CrossNFC.Current.IsEnabled)
                message = "PleaseEnableNFCMessage";
            if (message == null)
                return true;
            Device.BeginInvokeOnMainThread(() => Application.Current.MainPage.DisplayAlert(App.translateMarkup.GetTranslate("MessageBoxNotification"),
                App.translateMarkup.GetTranslate(message), App.translateMarkup.GetTranslate("CloseButton")));
            return false;
        }

        /// <summary>
        /// Asks for the camera permission and tells the user when it is refused.
        /// </summary>
        public static void ValidateCamera()
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                if (await Permissions.RequestAsync<Permissions.Camera>() != PermissionStatus.Granted)
                    await Application.Current.MainPage.DisplayAlert("Thông báo", "Ứng dụng cần quyền sử dụng máy ảnh để quét mã", "Đóng");
            });
        }

        /// <summary>
        /// A tag id as upper-case hex with no separators, e.g. 04A1B2C3D4E5F6.
        /// </summary>
        public static string ByteArrayToHexString(byte[] bytes)
            => bytes == null ? string.Empty : string.Concat(bytes.Select(b => b.ToString("X2")));

        /// <summary>
        /// The device position (location permission asked for first). On failure returns false and,
        /// when needAlert, tells the user.
        /// </summary>
        public static async Task<(bool responseState, double lat, double lng)> GetPosition(bool needAlert = false)
        {
            try
            {
                var status = await Device.InvokeOnMainThreadAsync(() => Permissions.RequestAsync<Permissions.LocationWhenInUse>());
                if (status == PermissionStatus.Granted)
                {
                    var location = await Geolocation.GetLocationAsync(new GeolocationRequest(GeolocationAccuracy.Medium));
                    if (location != null)
                        return (true, location.Latitude, location.Longitude);
                }
            }
            catch { }
            if (needAlert)
                await Device.InvokeOnMainThreadAsync(() => Application.Current.MainPage.DisplayAlert("Thông báo",
                    "Không xác định được vị trí. Vui lòng bật định vị và cấp quyền vị trí cho ứng dụng", "Đóng"));
            return (false, 0, 0);
        }

        /// <summary>
        /// Asks the server (base GALTEVIO_API) for the API, API_Upload and API_User bases and keeps
        /// them for Request; a base the answer lacks falls back to API, and a failed lookup leaves
        /// all three on the setting's base.
        /// </summary>
        public static Task GetApiURLDomainFromServer() => Task.Run(() =>
        {
            Request.ApiBase = Request.ApiUploadBase = Request.ApiUserBase = Request.ConfigBase;
            var model = new MApiUrlDomain_RS();
            if (!Request.Post(Request.ConfigBase, ref model, ApiDomainRoute, new MApiUrlDomain_RQ { Key = AppKey, OS = OS })
                || !model.isSuccess || model.Data == null)
                return;
            string url(EnumList.ApiURLEnums type) => model.Data.FirstOrDefault(m => m.Type == (int)type && !string.IsNullOrWhiteSpace(m.Url))?.Url;
            Request.ApiBase = url(EnumList.ApiURLEnums.API) ?? Request.ConfigBase;
            Request.ApiUploadBase = url(EnumList.ApiURLEnums.API_Upload) ?? Request.ApiBase;
            Request.ApiUserBase = url(EnumList.ApiURLEnums.API_User) ?? Request.ApiBase;
        });

        /// <summary>
        /// Compares the server's latest version with the installed build: None when up to date (or
        /// the user skipped that optional version), else Optional or Required (IsBatBuoc).
        /// </summary>
        public static Task<(EnumList.UpdateStatusEnums statusUpdate, int serverVersion, string updateInfo)> CheckUpdate() => Task.Run(() =>
        {
            var model = new MAppVersion_RS();
            var latest = new Request().RequestHanhTrinh(ref model, ApiAppVersionRoute, new MAppVersion_RQ { Key = AppKey, OS = OS }) && model.isSuccess
                ? model.Data?.OrderByDescending(m => m.Version).FirstOrDefault() : null;
            if (latest == null || latest.Version <= ConvertVersionAppToNumber())
                return (EnumList.UpdateStatusEnums.None, latest?.Version ?? 0, latest?.ThongBao);
            if (latest.IsBatBuoc)
                return (EnumList.UpdateStatusEnums.Required, latest.Version, latest.ThongBao);
            bool skipped = int.TryParse(GetSkipAppVersion(), out int skip) && skip >= latest.Version;
            return (skipped ? EnumList.UpdateStatusEnums.None : EnumList.UpdateStatusEnums.Optional, latest.Version, latest.ThongBao);
        });

        /// <summary>
        /// The installed build as a number (AppInfo.BuildString), 0 when it is not numeric.
        /// </summary>
        public static int ConvertVersionAppToNumber() => int.TryParse(AppInfo.BuildString, out int build) ? build : 0;

        /// <summary>
        /// The optional version the user chose to skip, or null.
        /// </summary>
        public static string GetSkipAppVersion()
            => Application.Current.Properties.TryGetValue(SkipAppVersionKey, out object value) ? value?.ToString() : null;

        public static void SetSkipAppVersion(int version)
        {
            Application.Current.Properties[SkipAppVersionKey] = version.ToString();
            _ = Application.Current.SavePropertiesAsync();
        }

        private static int OS => (int)(Device.RuntimePlatform == Device.iOS ? EnumList.OSEnums.IOS : EnumList.OSEnums.Android);
    }
}
