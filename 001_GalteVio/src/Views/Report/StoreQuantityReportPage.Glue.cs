using System;
using GalteVio.ViewModels.Report;
using Xamarin.Forms;

namespace GalteVio.Views.Report
{
    // The constructor and the handlers the code-built InitializeComponent wires: back, and the
    // two date texts that open their hidden date pickers.
    public partial class StoreQuantityReportPage
    {
        public VMStoreQuantityReport PageViewModel;

        public StoreQuantityReportPage()
        {
            InitializeComponent();
            PageViewModel = new VMStoreQuantityReport();
            BindingContext = PageViewModel;
        }

        private void VMNavigationBar_BackButtonTapped(object sender, EventArgs e) => PageViewModel.PageCloseCommand?.Execute(null);

        private void TapGestureRecognizer_Tapped(object sender, EventArgs e) => dtpFromDate.Focus();

        private void TapGestureRecognizer_Tapped_1(object sender, EventArgs e) => dtpToDate.Focus();
    }
}
