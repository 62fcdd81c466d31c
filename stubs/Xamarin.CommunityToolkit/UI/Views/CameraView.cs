// Stand-in for Xamarin.CommunityToolkit: CameraView. There is no camera here: the phone puts the
// photo in front of it. ShutterCommand takes that photo: MediaCaptured gets its bytes, or
// MediaCaptureFailed says there is none.
// Phone hook: CameraView.NextPhoto (static byte[], settable) is the photo the camera sees; it stays
// until the phone sets another one (or null).
using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace Xamarin.CommunityToolkit.UI.Views
{
    public enum CameraOptions { Default, Front, Rear }

    public enum CameraCaptureMode { Photo, Video }

    public enum CameraFlashMode { Off }

    public class MediaCapturedEventArgs : EventArgs
    {
        internal MediaCapturedEventArgs(byte[] imageData, double rotation) => (ImageData, Rotation) = (imageData, rotation);
        public byte[] ImageData { get; }
        public double Rotation { get; }
    }

    public class CameraView : View
    {
        public static byte[] NextPhoto { get; set; }

        public static readonly BindableProperty CameraOptionsProperty =
            BindableProperty.Create(nameof(CameraOptions), typeof(CameraOptions), typeof(CameraView), CameraOptions.Default);
        public static readonly BindableProperty CaptureModeProperty =
            BindableProperty.Create(nameof(CaptureMode), typeof(CameraCaptureMode), typeof(CameraView), CameraCaptureMode.Photo);
        public static readonly BindableProperty FlashModeProperty =
            BindableProperty.Create(nameof(FlashMode), typeof(CameraFlashMode), typeof(CameraView), CameraFlashMode.Off);

        public CameraView() => ShutterCommand = new Command(Shutter);

        public event EventHandler<MediaCapturedEventArgs> MediaCaptured;
        public event EventHandler<string> MediaCaptureFailed;

        public CameraOptions CameraOptions { get => (CameraOptions)GetValue(CameraOptionsProperty); set => SetValue(CameraOptionsProperty, value); }
        public CameraCaptureMode CaptureMode { get => (CameraCaptureMode)GetValue(CaptureModeProperty); set => SetValue(CaptureModeProperty, value); }
        public CameraFlashMode FlashMode { get => (CameraFlashMode)GetValue(FlashModeProperty); set => SetValue(FlashModeProperty, value); }
        public ICommand ShutterCommand { get; }

        void Shutter()
        {
            var photo = NextPhoto;
            if (photo == null)
                MediaCaptureFailed?.Invoke(this, "No photo in front of the camera");
            else
                MediaCaptured?.Invoke(this, new MediaCapturedEventArgs(photo, 0));
        }
    }
}
