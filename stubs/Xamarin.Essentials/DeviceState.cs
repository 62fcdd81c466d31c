// Stand-in for Xamarin.Essentials: what the device is and what it answers, with only the members
// the app uses. The phone (stubs/Device) plays the device by setting DeviceState:
//   DeviceName, Platform ("Android"), AppVersion, AppBuild, PackageName   -> DeviceInfo, AppInfo
//   ScreenWidth, ScreenHeight (pixels), ScreenDensity                     -> DeviceDisplay.MainDisplayInfo
//   Location (a Location, or null when there is no fix)                   -> Geolocation
//   PermissionGranted (default true)                                      -> Permissions: Granted or Denied
//   PickedPhotoPath (a file path, or null: the user cancels)              -> MediaPicker, used up by one pick
//   ClipboardText (null or empty: nothing copied)                         -> Clipboard
//   Locales (the text-to-speech voices, empty at first)                   -> TextToSpeech.GetLocalesAsync
// and by listening to its events:
//   Opened(string uri)  raised by Browser.OpenAsync and Launcher.TryOpenAsync
//   Spoken(string text) raised by TextToSpeech.SpeakAsync
// Handlers run on the caller's thread.
using System;
using System.Collections.Generic;

namespace Xamarin.Essentials
{
    public static class DeviceState
    {
        public static string DeviceName { get; set; }
        public static string Platform { get; set; } = "Android";
        public static string AppVersion { get; set; }
        public static string AppBuild { get; set; }
        public static string PackageName { get; set; }
        public static double ScreenWidth { get; set; }
        public static double ScreenHeight { get; set; }
        public static double ScreenDensity { get; set; } = 1;
        public static Location Location { get; set; }
        public static bool PermissionGranted { get; set; } = true;
        public static string PickedPhotoPath { get; set; }
        public static string ClipboardText { get; set; }
        public static List<Locale> Locales { get; } = new List<Locale>();

        public static event Action<string> Opened;
        public static event Action<string> Spoken;

        internal static void Open(string uri) => Opened?.Invoke(uri);
        internal static void Speak(string text) => Spoken?.Invoke(text);
    }
}
