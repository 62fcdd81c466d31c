/*
 * Popup page that forwards its result event straight to a view model built from two optional lists
 * and used as its binding context.
 */
using GalteVio.Models;
using GalteVio.ViewModels;
using Rg.Plugins.Popup.Pages;
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace GalteVio.Views.PopupView
{
    public partial class SelectCustomerPopup : PopupPage
    {
        /// <summary>
        /// Subscriptions go to the current PageViewModel, so if that public field is reassigned
        /// later, earlier handlers remain on the old instance.
        /// </summary>
        public event EventHandler<MCustomer> ResultEvent
        {
            add
            {
                PageViewModel.ResultEvent += value;
            }
            remove
            {
                PageViewModel.ResultEvent -= value;
            }
        }

        public VMSelectCustomer PageViewModel;

        public SelectCustomerPopup(List<MInfoDanhMuc> khoHeThong = null, List<MCustomer> khachhang = null)
        {
            // Either list may be null and is passed on unchanged.
            PageViewModel = new VMSelectCustomer(khoHeThong, khachhang);
            BindingContext = PageViewModel;
            InitializeComponent();
        }
    }
}
