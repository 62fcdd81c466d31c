using System.ComponentModel;
using Android.Content;
using Java.Util;
using GalteVio.Enums;
using GalteVio.Service.Implement;

using AndroidX.Fragment.App;
using GalteVio.Droid.Service.TransitionNavigation;
using Android.Graphics.Drawables;
using Android.Graphics;

using AndroidX.AppCompat.App;

using Android.Util;

using Xamarin.Forms;
using Xamarin.Forms.Platform.Android.AppCompat;
using static GalteVio.Enums.EnumList;

[assembly: ExportRenderer(typeof(TransitionNavigationPage), typeof(TransitionNavigationPageRenderer))]
namespace GalteVio.Droid.Service.TransitionNavigation
{
    /// <summary>
    /// Applies fragment animations, chosen by the page's TransitionType, on every push and pop.
    /// </summary>
    public class TransitionNavigationPageRenderer : NavigationPageRenderer
    {
        /// <summary>
        /// Read from the page before each transition and whenever the TransitionType property
        /// raises a change.
        /// </summary>
        private TransitionType _transitionType = default;
        public TransitionNavigationPageRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            if (e.PropertyName == TransitionNavigationPage.TransitionTypeProperty.PropertyName)
            {
                UpdateTransitionType();
            }
        }

        /// <summary>
        /// The four-argument SetCustomAnimations takes enter, exit, popEnter and popExit
        /// animations. The two-argument form sets only enter and exit. A pop swaps the pairs so the
        /// reverse motion plays.
        /// </summary>
        protected override void SetupPageTransition(FragmentTransaction transaction, bool isPush)
        {
            UpdateTransitionType();
            switch (_transitionType)
            {
                case TransitionType.Default:
                    break;
             
                    case TransitionType.FlipHorizontal:
                     // These literals must equal the app's generated animation resource IDs. If
                     // they stop matching, the transaction gets the wrong resource or none.
                     transaction.SetCustomAnimations(2130772010, 2130772011, 2130772011, 2130772010);
                    break;
                case TransitionType.FlipVertical:
                    transaction.SetCustomAnimations(2130772012, 2130772013, 2130772013, 2130772012);
                    break;

                case TransitionType.CrossFade:
                    transaction.SetCustomAnimations(2130772022, 2130772023);
                    break;

                case TransitionType.Push:
                    // Push and SlideUp use the same four IDs in opposite order, so each plays the
                    // other's motion.
                    if (isPush)
                        transaction.SetCustomAnimations(2130771997, 2130772006, 2130771999, 2130772004);
                    else
                        transaction.SetCustomAnimations(2130771999, 2130772004, 2130771997, 2130772006);
                    break;

                // The app's own Android types (home, extended functions, packing) slide the new
                // page in from the right.
                case TransitionType.SlideFromRight:
                case TransitionType.RightToLeft:
                case TransitionType.Slide:
                case TransitionType.Horizontal:
                case TransitionType.SlideUp:
                    if (isPush)
                        transaction.SetCustomAnimations(2130771999, 2130772004, 2130771997, 2130772006);
                    else
                        transaction.SetCustomAnimations(2130771997, 2130772006, 2130771999, 2130772004);
                    break;

                case TransitionType.SlideDown:
                    // SlideDown and SlideRight likewise share one set of IDs with push and pop
                    // reversed.
                    if (isPush)
                        transaction.SetCustomAnimations(2130772000, 2130772003, 2130771996, 2130772007);
                    else
                        transaction.SetCustomAnimations(2130771996, 2130772007, 2130772000, 2130772003);
                    break;

                case TransitionType.SlideRight:
                    if (isPush)
                        transaction.SetCustomAnimations(2130771996, 2130772007, 2130772000, 2130772003);
                    else
                        transaction.SetCustomAnimations(2130772000, 2130772003, 2130771996, 2130772007);
                    break;
            }
        }

        private void UpdateTransitionType()
        {
            var page = Element as TransitionNavigationPage;
            _transitionType = page.TransitionType;
        }
    }
}
