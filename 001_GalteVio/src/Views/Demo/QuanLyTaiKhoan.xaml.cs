/*
 * Builds a page whose bindings resolve against a VMQuanLyTaiKhoan created from the passed
 * InfoUser.
 */
using GalteVio.Models.Demo;
using GalteVio.ViewModels.Demo;
using Xamarin.Forms;

namespace GalteVio.Views.Demo
{
    public partial class QuanLyTaiKhoan : ContentPage
    {
        VMQuanLyTaiKhoan VMQuanLyTai;
        public QuanLyTaiKhoan(InfoUser info)
        {
            InitializeComponent();
            // On null info, this constructor leaves VMQuanLyTai null and sets no BindingContext.
            if(info != null)
            {
                VMQuanLyTai = new VMQuanLyTaiKhoan(info);
                BindingContext = this.VMQuanLyTai;
            }
        }
    }
}
