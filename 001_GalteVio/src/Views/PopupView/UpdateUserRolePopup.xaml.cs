/*
 * A popup page bound to a VMUpdateUserRole built from the given InfoUser, with list-row taps
 * forwarded to that view model's select command.
 */
using GalteVio.Models.Demo;
using Rg.Plugins.Popup.Animations;
using Rg.Plugins.Popup.Pages;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GalteVio.Views.PopupView
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UpdateUserRolePopup : PopupPage
    {
        VMUpdateUserRole VMSelectMulti;
        public UpdateUserRolePopup(InfoUser info)
        {
            InitializeComponent();
            VMSelectMulti = new VMUpdateUserRole(info);
            // The view model is created before it is set as the binding context, so the XAML
            // bindings resolve against it.
            this.BindingContext = VMSelectMulti;
        }
        void ListView_ItemTapped(System.Object sender, Xamarin.Forms.ItemTappedEventArgs e)
        {
            // The tapped item becomes the command parameter; when SelectItemCommand is null, the
            // tap is ignored.
            VMSelectMulti.SelectItemCommand?.Execute(e.Item);
            return;
        }
    }
}
