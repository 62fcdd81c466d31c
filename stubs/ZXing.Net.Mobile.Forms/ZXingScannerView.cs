// Stand-in for ZXing.Net.Mobile.Forms: the camera view that scans QR codes, with only the members
// the app uses. The phone (stubs/Device) plays the camera: it finds the ZXingScannerView on screen
// and calls RaiseScanResult(ZXing.Result), which raises OnScanResult only while IsScanning and
// IsAnalyzing are both true; it returns whether the result was delivered. Handlers run on the
// caller's thread.
using Xamarin.Forms;

namespace ZXing.Net.Mobile.Forms
{
    public class ZXingScannerView : View
    {
        public delegate void ScanResultDelegate(Result result);
        public event ScanResultDelegate OnScanResult;

        public static readonly BindableProperty IsScanningProperty =
            BindableProperty.Create(nameof(IsScanning), typeof(bool), typeof(ZXingScannerView), false);
        public bool IsScanning
        {
            get => (bool)GetValue(IsScanningProperty);
            set => SetValue(IsScanningProperty, value);
        }

        public static readonly BindableProperty IsAnalyzingProperty =
            BindableProperty.Create(nameof(IsAnalyzing), typeof(bool), typeof(ZXingScannerView), true);
        public bool IsAnalyzing
        {
            get => (bool)GetValue(IsAnalyzingProperty);
            set => SetValue(IsAnalyzingProperty, value);
        }

        public bool RaiseScanResult(Result result)
        {
            var handler = OnScanResult;
            if (!IsScanning || !IsAnalyzing || handler == null) return false;
            handler(result);
            return true;
        }
    }
}
