using GalteVio.CustomControls.Maps;
using Rg.Plugins.Popup.Animations;
using Rg.Plugins.Popup.Pages;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Xamarin.Forms.Xaml;

namespace GalteVio.Views.PopupView
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MapPopupPage : PopupPage
    {
        
        public VMMap PageViewModel;
        /// <summary>
        /// Coordinates default to 0,0, so a caller that passes none gets a pin at that point rather
        /// than an error.
        /// </summary>
        public MapPopupPage(double Lat = 0, double Lng = 0, string Label = "", string Address = "")
        {
            // Pin and map centre share one Position, so the map opens on the pin.
            PageViewModel = new VMMap
            {
                CurrentPosition = new Position(Lat, Lng),
                PinsList = new ObservableCollection<PinExtent>(),
            };
            PageViewModel.PinsList.Add(new PinExtent()
            {
                Name = "TruePointLocation",
                Position = PageViewModel.CurrentPosition,
                Type = PinType.SearchResult,
                Label = Label,
                Address = Address
            });

            // The binding context is set before InitializeComponent, so the map's PinsList and
            // CurrentPosition bindings resolve against a populated model on first load.
            this.BindingContext = PageViewModel;
            InitializeComponent();
        }

        #region Methods
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // رویدادی که بعد از ظاهر شدن صفحه اتفاق می افتد
        }


        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // رویدادی که بعد از از بین رفتن صفحه اتفاق می افتد
        }


        protected override void OnAppearingAnimationBegin()
        {
            base.OnAppearingAnimationBegin();
            // رویدادی که بعد ظاهر شدن صفحه و قبل از شروع انیمیشن اتفاق می افتد
        }


        protected override void OnAppearingAnimationEnd()
        {
            base.OnAppearingAnimationEnd();
            // رویدادی که بعد ظاهر شدن صفحه همزمان با پایان انیمیشن اتفاق می افتد
        }


        protected override void OnDisappearingAnimationBegin()
        {
            base.OnDisappearingAnimationBegin();
            // رویدادی که بعد از از بین رفتن صفحه و قبل از شروع انیمیشن اتفاق می افتد
        }


        protected override void OnDisappearingAnimationEnd()
        {
            base.OnDisappearingAnimationEnd();
            // رویدادی که بعد از از بین رفتن صفحه همزمان با پایان انیمیشن اتفاق می افتد
        }


        protected override Task OnAppearingAnimationBeginAsync()
        {
            return base.OnAppearingAnimationBeginAsync();
            // رویدادی که بعد ظاهر شدن صفحه و قبل از شروع انیمیشن به صورت غیر همزمان اتفاق می افتد
        }


        protected override Task OnAppearingAnimationEndAsync()
        {
            return base.OnAppearingAnimationEndAsync();
            // رویدادی که بعد ظاهر شدن صفحه همزمان با پایان انیمیشن به صورت غیر همزمان اتفاق می افتد
        }


        protected override Task OnDisappearingAnimationBeginAsync()
        {
            return base.OnDisappearingAnimationBeginAsync();
            // رویدادی که بعد از از بین رفتن صفحه و قبل از شروع انیمیشن به صورت غیر همزمان اتفاق می افتد
        }


        protected override Task OnDisappearingAnimationEndAsync()
        {
            return base.OnDisappearingAnimationEndAsync();
            // رویدادی که بعد از از بین رفتن صفحه همزمان با پایان انیمیشن به صورت غیر همزمان اتفاق می افتد
        }


        protected override bool OnBackButtonPressed()
        {
            // The XAML sets CloseWhenBackgroundIsClicked, so the popup library's default handling
            // closes the popup on back or background tap.
            return base.OnBackButtonPressed();
            // برای اینکه کاربر نتواند با کلید بازگشت صفحه پاپاپ را ببندید false برگدانید
        }


        protected override bool OnBackgroundClicked()
        {
            return base.OnBackgroundClicked();
            // برای اینکه کاربر نتواند صفحه پاپاپ را با کلیک روی پس زمینه ببندید false برگدانید
        }
        #endregion


        /// <summary>
        /// Plain holder without change notification; values replaced after binding do not reach the
        /// map, though pins added to PinsList do through the collection.
        /// </summary>
        public class VMMap
        {
            public Position CurrentPosition { get; set; }
            public ObservableCollection<PinExtent> PinsList { get; set; }
        }
    }
}
