/*
 * Shows a popup list of fixed demo InfoUser entries and hands the tapped entry back to the caller.
 * The constructor fills the list once, picking one of two sets by its flag, and binds it to the
 * list view. A tap raises Result with that entry, then closes the popup.
 */
using GalteVio.Models.Demo;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GalteVio.Views.PopupView
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SelectUserPopup : PopupPage
    {
        List<InfoUser> infoUsers;
        /// <summary>
        /// Raised once per tap; the argument is null if the tapped item is not an InfoUser.
        /// </summary>
        public event EventHandler<InfoUser> Result;

        public SelectUserPopup(bool isCustomer = false)
        {
            InitializeComponent();
            infoUsers = new List<InfoUser>();
            // The customer set holds only the three ForType 4 entries, each with an Id; the full
            // set gives no entry an Id.
            if (isCustomer)
            {
                infoUsers.Add(new InfoUser() { UserName = "khachhang1", Pwd = "<demo-password>", ForType = 4, Id = "7C182903-6B29-46DD-9F02-6F7E04B86E41" });
                infoUsers.Add(new InfoUser() { UserName = "khachhang2", Pwd = "<demo-password>", ForType = 4, Id = "FF43D135-C8BB-4B35-898F-8437ED039F4B" });
                infoUsers.Add(new InfoUser() { UserName = "khachhang3", Pwd = "<demo-password>", ForType = 4, Id = "837E6142-3B09-4F2D-A714-FDED42CCCBF2" });
            }
            else
            {
                // Sets no ForType, so it keeps the type's default.
                infoUsers.Add(new InfoUser() { UserName = "chebien", Pwd = "<demo-password>" });
                infoUsers.Add(new InfoUser() { UserName = "nguyenlieu", Pwd = "<demo-password>", ForType = 1});
                infoUsers.Add(new InfoUser() { UserName = "daily1", Pwd = "<demo-password>", ForType = 3 });
                infoUsers.Add(new InfoUser() { UserName = "daily2", Pwd = "<demo-password>", ForType = 3  });
                infoUsers.Add(new InfoUser() { UserName = "daily3", Pwd = "<demo-password>", ForType = 3 });
                infoUsers.Add(new InfoUser() { UserName = "khachhang1", Pwd = "<demo-password>", ForType = 4 });
                infoUsers.Add(new InfoUser() { UserName = "khachhang2", Pwd = "<demo-password>", ForType = 4 });
                infoUsers.Add(new InfoUser() { UserName = "khachhang3", Pwd = "<demo-password>", ForType = 4 });
                // Sets Ten and HoDem but no Pwd.
                infoUsers.Add(new InfoUser() { UserName = "TrueData", Ten = "True", HoDem = "Data", ForType = 5 });
            }
            lvShow.ItemsSource = infoUsers;
        }

        private async void ListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // Raised before the popup is removed.
            Result?.Invoke(this, e.Item as InfoUser);
            // An error here cannot reach the caller, because the handler is async void.
            await PopupNavigation.Instance.RemovePageAsync(this);
        }
    }
}
