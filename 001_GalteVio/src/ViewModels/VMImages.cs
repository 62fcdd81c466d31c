/*
 * Holds one bindable Image for a view and defines Menu, a plain icon-and-title pair.
 */
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using GalteVio.ViewModels.BindingContextExtend;
using GalteVio.Models;
using GalteVio.Service.Interface;
using GalteVio.Common.Utils;
using GalteVio.Enums;
using Rg.Plugins.Popup.Services;
using Plugin.NFC;
using Xamarin.CommunityToolkit.Extensions;
using ZXing.Net.Mobile.Forms;

namespace GalteVio.ViewModels
{
    class VMImages : BindingExtent
    {
        private Image baoChung;
        public Image BaoChung
        {
            get => baoChung;
            // Assigns and notifies unconditionally, so bindings refresh even when the same Image
            // instance is set again.
            set
            {
                baoChung = value;
                OnPropertyChanged(nameof(BaoChung));
            }
        }

        public VMImages()
        {
        }

    }

    

    /// <summary>
    /// Plain data pair with no change notification, so edits after binding do not update the view.
    /// </summary>
    public class Menu
    {
        public string Icon { get; set; }
        public string Title { get; set; }
    }
}
