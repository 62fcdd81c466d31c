// Stand-in for Xamarin.Essentials: the device APIs the app calls, each answering from DeviceState
// (see DeviceState.cs), which the phone (stubs/Device) sets.
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class AppInfo
    {
        public static string VersionString => DeviceState.AppVersion;
        public static string BuildString => DeviceState.AppBuild;
        public static string PackageName => DeviceState.PackageName;
    }

    public static class DeviceInfo
    {
        public static string Name => DeviceState.DeviceName;
        public static DevicePlatform Platform => new DevicePlatform(DeviceState.Platform);
    }

    public readonly struct DevicePlatform
    {
        readonly string name;
        public DevicePlatform(string name) => this.name = name;
        public override string ToString() => name ?? string.Empty;
    }

    public static class DeviceDisplay
    {
        public static DisplayInfo MainDisplayInfo =>
            new DisplayInfo(DeviceState.ScreenWidth, DeviceState.ScreenHeight, DeviceState.ScreenDensity);
    }

    public readonly struct DisplayInfo
    {
        public DisplayInfo(double width, double height, double density)
        {
            Width = width;
            Height = height;
            Density = density;
        }
        public double Width { get; }
        public double Height { get; }
        public double Density { get; }
    }

    public enum BrowserLaunchMode { SystemPreferred, External }

    [Flags]
    public enum BrowserLaunchFlags { None = 0, PresentAsPageSheet = 1 }

    public class BrowserLaunchOptions
    {
        public BrowserLaunchMode LaunchMode { get; set; }
        public BrowserLaunchFlags Flags { get; set; }
    }

    public static class Browser
    {
        public static Task OpenAsync(Uri uri, BrowserLaunchMode launchMode) => OpenAsync(uri, new BrowserLaunchOptions { LaunchMode = launchMode });

        public static Task OpenAsync(Uri uri, BrowserLaunchOptions options)
        {
            DeviceState.Open(uri.AbsoluteUri);
            return Task.CompletedTask;
        }
    }

    public static class Launcher
    {
        public static Task<bool> TryOpenAsync(string uri)
        {
            DeviceState.Open(uri);
            return Task.FromResult(true);
        }
    }

    public static class Clipboard
    {
        public static bool HasText => !string.IsNullOrEmpty(DeviceState.ClipboardText);
        public static Task<string> GetTextAsync() => Task.FromResult(DeviceState.ClipboardText);
    }

    public enum GeolocationAccuracy { Default, Medium }

    public class GeolocationRequest
    {
        public GeolocationRequest(GeolocationAccuracy accuracy) => DesiredAccuracy = accuracy;
        public GeolocationAccuracy DesiredAccuracy { get; }
    }

    public class Location
    {
        public Location(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }
        public double Latitude { get; }
        public double Longitude { get; }
        public bool IsFromMockProvider { get; set; }
    }

    public static class Geolocation
    {
        public static Task<Location> GetLocationAsync(GeolocationRequest request = null) => Task.FromResult(DeviceState.Location);
        public static Task<Location> GetLastKnownLocationAsync() => Task.FromResult(DeviceState.Location);
    }

    public enum PermissionStatus { Unknown, Denied, Granted }

    public static class Permissions
    {
        public class LocationWhenInUse { }
        public class Camera { }

        public static Task<PermissionStatus> CheckStatusAsync<T>() where T : new() => Answer();
        public static Task<PermissionStatus> RequestAsync<T>() where T : new() => Answer();

        static Task<PermissionStatus> Answer() =>
            Task.FromResult(DeviceState.PermissionGranted ? PermissionStatus.Granted : PermissionStatus.Denied);
    }

    public class MediaPickerOptions
    {
        public string Title { get; set; }
    }

    public class FileResult
    {
        public FileResult(string fullPath) => FullPath = fullPath;
        public string FullPath { get; }
    }

    public static class MediaPicker
    {
        public static Task<FileResult> PickPhotoAsync(MediaPickerOptions options = null)
        {
            var path = DeviceState.PickedPhotoPath;
            DeviceState.PickedPhotoPath = null;
            return Task.FromResult(path == null ? null : new FileResult(path));
        }
    }

    public class Locale
    {
        public Locale(string language, string country)
        {
            Language = language;
            Country = country;
        }
        public string Language { get; }
        public string Country { get; }
    }

    public class SpeechOptions
    {
        public float? Pitch { get; set; }
        public float? Volume { get; set; }
        public Locale Locale { get; set; }
    }

    public static class TextToSpeech
    {
        public static Task<IEnumerable<Locale>> GetLocalesAsync() => Task.FromResult<IEnumerable<Locale>>(DeviceState.Locales.ToArray());

        public static Task SpeakAsync(string text, SpeechOptions settings, CancellationToken cancelToken = default)
        {
            cancelToken.ThrowIfCancellationRequested();
            DeviceState.Speak(text);
            return Task.CompletedTask;
        }
    }
}
