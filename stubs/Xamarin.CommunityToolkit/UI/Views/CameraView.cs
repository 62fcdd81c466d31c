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

        public CameraView() => ShutterCommand = new Command(Shutter);

        public event EventHandler<MediaCapturedEventArgs> MediaCaptured;
        public event EventHandler<string> MediaCaptureFailed;

        public CameraOptions CameraOptions { get; set; }
        public CameraCaptureMode CaptureMode { get; set; }
        public CameraFlashMode FlashMode { get; set; }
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
