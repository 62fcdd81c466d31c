/*
 * Sends each NFC tag read to whichever screen is showing. It checks the topmost modal page first,
 * then the topmost page on the navigation stack. On the first match it publishes the tag's
 * identifier through MessagingCenter under a message key tied to that screen. The handler does
 * nothing with the tag beyond forwarding its identifier. A tap handler on the same page opens the
 * product journey screen with a transition.
 */
using GalteVio.Common.Utils;
using GalteVio.Enums;
using GalteVio.Views.ACTCard.ACTCardProviding;
using GalteVio.Views.Demo;
using GalteVio.Views.ListRFID;
using GalteVio.Views.ProductTracking;
using GalteVio.Views.RFID;
using GalteVio.Views.RFIDResult;
using System;
using System.Linq;
using System.Threading.Tasks;
using GalteVio.Service.Implement;
using GalteVio.Views.Journey;
using static GalteVio.Enums.EnumList;
using GalteVio.Views.ProductTracking.ComboPacking;
using Xamarin.Forms;

namespace GalteVio.Views;

public partial class MainPage : ContentPage
{
    /// <summary>
    /// The checks run in a fixed order and each match returns, so at most one message goes out per
    /// read. If no listed page is on top, the read is dropped without notice. Because modal checks
    /// come first, a HFRFIDResultPage modal open over WriteRFIDIntoDatabasePage receives the
    /// TraKetQua message, and the page beneath gets nothing.
    /// </summary>
    private void Current_OnMessageReceived(Plugin.NFC.ITagInfo tagInfo)
    {
        // The work is queued onto the UI thread, where the navigation stacks are read and Send is
        // called. The method returns at once without waiting for the dispatch.
        Task.Run(() =>
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                // LastOrDefault yields null when no modal is open, so the comparison is false and
                // control falls through. The ?. on ModalStack also covers a null stack.
                if (Application.Current.MainPage.Navigation.ModalStack?.LastOrDefault()?.GetType() == typeof(HFRFIDResultPage))
                {
                    // The identifier is passed as the sender argument and the key is the enum
                    // member's description. A subscriber must match both the sender type and the
                    // exact key text.
                    MessagingCenter.Instance.Send(tagInfo.Identifier, KeyValue.TraKetQua.GetDescription());
                    return;
                }
                if (Application.Current.MainPage.Navigation.ModalStack?.LastOrDefault()?.GetType() == typeof(Demo.ScanProductJourneyPage))
                {
                    // Some keys are literal strings rather than KeyValue descriptions, so renaming
                    // an enum description does not affect these branches.
                    MessagingCenter.Instance.Send(tagInfo.Identifier, "NFCMessageReceivedDemo");
                    return;
                }
                if (Application.Current.MainPage.Navigation.ModalStack?.LastOrDefault()?.GetType() == typeof(RFIDListPage))
                {
                    MessagingCenter.Instance.Send(tagInfo.Identifier, KeyValue.TraDanhSachKetQua.GetDescription());
                    return;
                }
                if (Application.Current.MainPage.Navigation.ModalStack?.LastOrDefault()?.GetType() == typeof(MuitlRFIDResultPage))
                {
                    MessagingCenter.Instance.Send(tagInfo.Identifier, "MuitlRFIDResult");
                    return;
                }
                // From here on only the navigation stack's top page is compared. One of these page
                // types shown modally would not match any branch.
                if (Application.Current.MainPage.Navigation.NavigationStack?.LastOrDefault()?.GetType() == typeof(WriteRFIDIntoDatabasePage))
                {
                    MessagingCenter.Instance.Send(tagInfo.Identifier, KeyValue.WriteRFIDIntoDatabase.GetDescription());
                    return;
                }
                // This is the RFID namespace type. Demo.SUTruePointSettingPage is a different
                // type, is tested later and gets its own literal key.
                if (Application.Current.MainPage.Navigation.NavigationStack?.LastOrDefault()?.GetType() == typeof(RFID.SUTruePointSettingPage))
                {
                    MessagingCenter.Instance.Send(tagInfo.Identifier, KeyValue.SuperUserTruePointSetting.GetDescription());
                    return;
                }
                if (Application.Current.MainPage.Navigation.NavigationStack?.LastOrDefault()?.GetType() == typeof(CollaboratorTruePointSettingPage))
                {
                    MessagingCenter.Instance.Send(tagInfo.Identifier, KeyValue.CollaboratorTruePointSetting.GetDescription());
                    return;
                }
                if (Application.Current.MainPage.Navigation.NavigationStack?.LastOrDefault()?.GetType() == typeof(WriteInitialDataPage))
                {
                    MessagingCenter.Instance.Send(tagInfo.Identifier, KeyValue.WriteInitialTrackingData.GetDescription());
                    return;
                }
                if (Application.Current.MainPage.Navigation.NavigationStack?.LastOrDefault()?.GetType() == typeof(ProducingWarehousePage))
                {
                    MessagingCenter.Instance.Send(tagInfo.Identifier, KeyValue.ProducingWarehouse.GetDescription());
                    return;
                }
                if (Application.Current.MainPage.Navigation.NavigationStack?.LastOrDefault()?.GetType() == typeof(InputWarehousePage))
                {
                    MessagingCenter.Instance.Send(tagInfo.Identifier, KeyValue.InputWarehouse.GetDescription());
                    return;
                }
                if (Application.Current.MainPage.Navigation.NavigationStack?.LastOrDefault()?.GetType() == typeof(OutputWarehousePage))
                {
                    MessagingCenter.Instance.Send(tagInfo.Identifier, KeyValue.OutputWarehouse.GetDescription());
                    return;
                }
                if (Application.Current.MainPage.Navigation.NavigationStack?.LastOrDefault()?.GetType() == typeof(PackingProductPage))
                {
                    MessagingCenter.Instance.Send(tagInfo.Identifier, KeyValue.PackingProduct.GetDescription());
                    return;
                }
                if (Application.Current.MainPage.Navigation.NavigationStack?.LastOrDefault()?.GetType() == typeof(BoxPack_Content))
                {
                    MessagingCenter.Instance.Send(tagInfo.Identifier, KeyValue.BoxPacking.GetDescription());
                    return;
                }
                // BoxPack_Content and BoxPack_RootRFIDScanPage get separate keys, so each screen
                // can tell its reads apart.
                if (Application.Current.MainPage.Navigation.NavigationStack?.LastOrDefault()?.GetType() == typeof(BoxPack_RootRFIDScanPage))
                {
                    MessagingCenter.Instance.Send(tagInfo.Identifier, KeyValue.BoxPacking_RootTag.GetDescription());
                    return;
                }
                if (Application.Current.MainPage.Navigation.NavigationStack?.LastOrDefault()?.GetType() == typeof(ActivatedInsurancePage))
                {
                    MessagingCenter.Instance.Send(tagInfo.Identifier, KeyValue.ActivatedInsurance.GetDescription());
                    return;
                }
                if (Application.Current.MainPage.Navigation.NavigationStack?.LastOrDefault()?.GetType() == typeof(Demo.SUTruePointSettingPage))
                {
                    MessagingCenter.Instance.Send(tagInfo.Identifier, "NFCMessageReceived_SUTruePointSettingPageDemo");
                    return;
                }
                // ProductJourneyMainPage is also the page the tap handler below opens, so tags
                // read while it is on top arrive here.
                if (Application.Current.MainPage.Navigation.NavigationStack?.LastOrDefault()?.GetType() == typeof(ProductJourneyMainPage))
                {
                    MessagingCenter.Instance.Send(tagInfo.Identifier, "NFCMessageReceived_ProductJourneyMainPage");
                    return;
                }
                // This is the last branch. A read that reaches past it sends nothing.
                if (Application.Current.MainPage.Navigation.NavigationStack?.LastOrDefault()?.GetType() == typeof(ACTCardProvidingStep3Page))
                {
                    MessagingCenter.Instance.Send(tagInfo.Identifier, KeyValue.ACTCardProviding.GetDescription());
                    return;
                }
            });
        });
    }


    private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
    {

        // A new ProductJourneyMainPage is built on every tap. Because the cast uses as, a main
        // page that is not a TransitionNavigationPage passes null to the extension.
        TransitionNavigationPageExtension.Transition(new ProductJourneyMainPage(), Application.Current.MainPage as TransitionNavigationPage, transitionType);
    }
}
