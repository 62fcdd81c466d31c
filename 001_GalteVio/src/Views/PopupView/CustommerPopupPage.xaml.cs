/*
 * Shows a popup form that collects a customer's name, address, phone and optional email. It
 * prefills the form only from a complete customer. On submit it checks the required fields, then
 * the phone and email. Only if all checks pass does it close itself and raise InfoCustomer with a
 * new customer built from the field texts. Each failure shows an alert and leaves the popup open.
 */
using GalteVio.Common.Utils;
using GalteVio.Models;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GalteVio.Views.PopupView
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustommerPopupPage : PopupPage
    {
        /// <summary>
        /// Subscribers receive a newly built customer, not the instance passed to the constructor.
        /// </summary>
        public event EventHandler<MCustomer> InfoCustomer;

        public CustommerPopupPage(MCustomer customer = null)
        {
            InitializeComponent();

            // A customer missing any of these three fields leaves every box empty, and the email
            // box is never prefilled.
            if (customer != null && !string.IsNullOrEmpty(customer.HoTen) && !string.IsNullOrEmpty(customer.SoDienThoai)
                && !string.IsNullOrEmpty(customer.DiaChi))
            {
                txtAddress.Text = customer.DiaChi;
                txtName.Text = customer.HoTen;
                txtNumnerPhone.Text = customer.SoDienThoai;
            }
        }

        private void Button_Clicked(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(txtName.Text) && !string.IsNullOrEmpty(txtAddress.Text) && !string.IsNullOrEmpty(txtNumnerPhone.Text))
            {
                if (Vilidate())
                {
                    // The removal task is not awaited, so the event fires while the popup is still
                    // closing.
                    PopupNavigation.Instance.RemovePageAsync(this, true);
                    InfoCustomer?.Invoke(this, new MCustomer { HoTen = txtName.Text, DiaChi = txtAddress.Text, SoDienThoai = txtNumnerPhone.Text, Email = txtEmail.Text });
                }
            }
            else
            {
                Application.Current.MainPage.DisplayAlert("Thông báo", "Vui lòng nhập đầy đủ thông tin!", "Đóng");
            }
        }

        #region Methodes
        private bool Vilidate()
        {
            // Plus signs are stripped before the check, so "+123" is tested as "123".
            string phone = !string.IsNullOrEmpty(txtNumnerPhone.Text) ? txtNumnerPhone.Text.Replace("+", string.Empty) : "";
            if (!string.IsNullOrEmpty(phone) && phone.IsPhoneNumber())
            {
                // An empty email passes, while a non-empty one must satisfy IsEmailValid.
                if (!string.IsNullOrEmpty(txtEmail.Text) && txtEmail.Text.IsEmailValid())
                {
                    return true;
                }
                if (!string.IsNullOrEmpty(txtEmail.Text))
                {
                    Application.Current.MainPage.DisplayAlert("Thông báo", "Email không hợp lệ!", "Đóng");
                    return false;
                }
                else
                {
                    return true;
                }
            }
            else
            {
                Application.Current.MainPage.DisplayAlert("Thông báo", "Số điện thoại không hợp lệ!", "Đóng");
                return false;
            }
        }
        #endregion
    }
}
