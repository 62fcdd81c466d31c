using GalteVio.Common.Utils;
using GalteVio.Service.Interface;
using GalteVio.Views.PopupView;
using Rg.Plugins.Popup.Services;
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.CommunityToolkit.UI.Views;

namespace GalteVio.Views.CameraView
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class CameraView
	{
		/// <summary>
		/// Set by CheckBusy and cleared by a one-shot 500 ms timer, so taps on either button within
		/// half a second of an accepted tap are ignored.
		/// </summary>
		bool IsBusy;
		public double Rotation = 0;
		public event EventHandler<byte[]> ItemEvent;
		ICompressImages ImageCompress;

        public CameraView()
		{
			InitializeComponent();
			ImageCompress = DependencyService.Get<ICompressImages>();
		}

		async void CameraView_MediaCaptured(object sender, Xamarin.CommunityToolkit.UI.Views.MediaCapturedEventArgs e)
		{
			try
			{
				if (CheckBusy())
					return;
				if (cameraView.CaptureMode != CameraCaptureMode.Video)
				{
					// The camera popup is removed before the busy popup is shown, so only the busy
					// indicator stays on screen while the image is processed.
					await Rg.Plugins.Popup.Services.PopupNavigation.Instance.RemovePageAsync(this);
					byte[] src = null;
					var busyPopup = new BusyPopupPage();
					var displayInfo = DeviceDisplay.MainDisplayInfo;
					await busyPopup.PushOneRgPopup();
					// Resizing runs off the UI thread and is not awaited, so this handler returns
					// while the busy popup stays up until the work finishes.
					_ = Task.Run(() =>
					{
						byte[] data = e.ImageData;
						// Width is the display height capped at 1280, e.g. a 2400-high display
						// gives 1280 and a 1000-high display gives 1000.
						int width = displayInfo.Height >= 1280 ? 1280 : (int)displayInfo.Height;
						int height = 720;
						// Rotation lets the caller add an extra angle on top of the rotation
						// reported by the camera.
						double rotation = e.Rotation + Rotation;
						bool isCameraFront = cameraView.CameraOptions == Xamarin.CommunityToolkit.UI.Views.CameraOptions.Front;
						src = ImageCompress.ReSizeImageByte(data, width, height, rotation, isCameraFront);
						// The popup is removed and ItemEvent is raised back on the main thread
						// because both touch the UI or its subscribers.
						Device.BeginInvokeOnMainThread(async () =>
						{
							await Rg.Plugins.Popup.Services.PopupNavigation.Instance.RemovePageAsync(busyPopup);
							ItemEvent?.Invoke(sender, src);
						});
					});
				}
			}
			catch (Exception)
			{
				Common.Utils.ExtensionMethods.CloseAllRgPopup();
			}
		}
        private void ImageButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (CheckBusy())
                    return;
                switch (cameraView.CameraOptions)
                {
                    case Xamarin.CommunityToolkit.UI.Views.CameraOptions.Default:
                    case Xamarin.CommunityToolkit.UI.Views.CameraOptions.Rear:
                        cameraView.CameraOptions = Xamarin.CommunityToolkit.UI.Views.CameraOptions.Front;
                        break;
                    case Xamarin.CommunityToolkit.UI.Views.CameraOptions.Front:
                        cameraView.CameraOptions = Xamarin.CommunityToolkit.UI.Views.CameraOptions.Rear;
						break;
                    // Any option besides Default, Rear or Front falls back to Default.
                    default:
                        cameraView.CameraOptions = Xamarin.CommunityToolkit.UI.Views.CameraOptions.Default;
						break;
                }
            }
            catch
            {
            }
		}

        private void cameraView_MediaCaptureFailed(object sender, string e)
        {
        }

        bool CheckBusy()
        {
            if (IsBusy)
                return true;
            IsBusy = true;
            Device.StartTimer(TimeSpan.FromMilliseconds(500), () =>
            {
                IsBusy = false;
                return false;
            });
            return false;
        }
    }
}
