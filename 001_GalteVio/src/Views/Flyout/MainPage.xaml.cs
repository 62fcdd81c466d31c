/*
 * Flyout shell page that swaps its detail area according to the menu item the user picks. Items
 * with Id 1, 2 or 4 lead to a sign-out popup when the user is signed in, or to an alert when they
 * are not. Any other item opens a new instance of its own target page.
 */
using System;
using Newtonsoft.Json;
using GalteVio.Common.Bussiness;
using GalteVio.Common.Helpers;
using GalteVio.Models;
using GalteVio.Models.Flyout;
using GalteVio.Views.PopupView;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GalteVio.Views.Flyout
{
    [XamlCompilation(XamlCompilationOptions.Compile)] public partial class FlyPage : FlyoutPage
    {
        public FlyPage()
        {
            InitializeComponent();
            // Hooks the flyout's menu list so that every selection runs the handler below.
            FlyoutPage.ListView.ItemSelected += ListView_ItemSelected;
        }

        private async void ListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            var item = e.SelectedItem as MFlyoutMenuItem;
            if (item == null)
                return;

            // These three ids share one branch. For a signed-in user, the detail is reset to a
            // fresh MainPage and the flyout is closed before the sign-out popup is pushed, so the
            // popup appears over the home page.
            if (item.Id == 1 || item.Id == 2 || item.Id == 4)
            {
                if (Setting.Instance.IsSignIn)
                {
                    var page = (Page)Activator.CreateInstance(typeof(MainPage));
                    Detail = new NavigationPage(page);
                    IsPresented = false;
                    var popup = new SignOutPopup();
                    await PopupNavigation.Instance.PushAsync(popup, true);
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert("Thông báo", "Bạn vẫn chưa đăng nhập", "Đóng");
                }
            }
            else
            {
                // Other items carry their page type, which is built through its parameterless
                // constructor.
                var page = (Page)Activator.CreateInstance(item.TargetType);
                page.Title = item.Title;
                Detail = new NavigationPage(page);
                IsPresented = false;
            }

            // Clearing the selection lets the same item be tapped again. This raises ItemSelected
            // once more with a null item, which the null check at the top ignores.
            FlyoutPage.ListView.SelectedItem = null;
        }
    }
}
