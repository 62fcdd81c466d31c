/*
 * Gives a TransitionNavigationPage custom page-change animations on Android. Before each push or
 * pop, the renderer reads the page's TransitionType and sets the matching enter and exit animation
 * resources on the fragment transaction that performs the navigation. The type is also reread
 * whenever the TransitionType property changes. Because SetupPageTransition rereads it anyway, the
 * value in use is the one current at navigation time.
 */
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
        /// Called for each push (isPush true) and each pop. The four-argument SetCustomAnimations
        /// takes enter, exit, popEnter and popExit in that order, and the last two play when the
        /// fragment back stack is popped.
        /// </summary>
        protected override void SetupPageTransition(FragmentTransaction transaction, bool isPush)
        {
            UpdateTransitionType();
            switch (_transitionType)
            {
                // No custom animation is set on the transaction; a type with no case below is
                // treated the same way.
                case TransitionType.Default:
                    break;
             
                    // Flips use the same in/out pair for both directions, reversed as the pop
                    // pair.
                    case TransitionType.FlipHorizontal:
                     transaction.SetCustomAnimations(Resource.Animation.flip_horizontal_in, Resource.Animation.flip_horizontal_out, Resource.Animation.flip_horizontal_out, Resource.Animation.flip_horizontal_in);
                    break;
                case TransitionType.FlipVertical:
                    transaction.SetCustomAnimations(Resource.Animation.flip_vertical_in, Resource.Animation.flip_vertical_out, Resource.Animation.flip_vertical_out, Resource.Animation.flip_vertical_in);
                    break;

                case TransitionType.CrossFade:
                    // Only enter and exit are set here, so a back-stack pop gets no custom
                    // animation.
                    transaction.SetCustomAnimations(Resource.Animation.fade_in, Resource.Animation.fade_out);
                    break;

                case TransitionType.Push:
                    // The mirror of the slide group below: a push brings the new page in from the
                    // left and moves the old one out to the right, and a pop reverses this.
                    if (isPush)
                        transaction.SetCustomAnimations(Resource.Animation.enter_from_left, Resource.Animation.exit_to_right, Resource.Animation.enter_from_right, Resource.Animation.exit_to_left);
                    else
                        transaction.SetCustomAnimations(Resource.Animation.enter_from_right, Resource.Animation.exit_to_left, Resource.Animation.enter_from_left, Resource.Animation.exit_to_right);
                    break;

                // The app's own Android types (home, extended functions, packing) slide the new
                // page in from the right.
                case TransitionType.SlideFromRight:
                case TransitionType.RightToLeft:
                case TransitionType.Slide:
                case TransitionType.Horizontal:
                case TransitionType.SlideUp:
                    if (isPush)
                        transaction.SetCustomAnimations(Resource.Animation.enter_from_right, Resource.Animation.exit_to_left, Resource.Animation.enter_from_left, Resource.Animation.exit_to_right);
                    else
                        transaction.SetCustomAnimations(Resource.Animation.enter_from_left, Resource.Animation.exit_to_right, Resource.Animation.enter_from_right, Resource.Animation.exit_to_left);
                    break;

                // On a push the new page comes down from the top while the old one leaves at the
                // bottom; a pop runs the opposite way.
                case TransitionType.SlideDown:
                    if (isPush)
                        transaction.SetCustomAnimations(Resource.Animation.enter_from_top, Resource.Animation.exit_to_bottom, Resource.Animation.enter_from_bottom, Resource.Animation.exit_to_top);
                    else
                        transaction.SetCustomAnimations(Resource.Animation.enter_from_bottom, Resource.Animation.exit_to_top, Resource.Animation.enter_from_top, Resource.Animation.exit_to_bottom);
                    break;

                // Uses the vertical animations, mirrored from SlideDown: a push brings the new
                // page up from the bottom.
                case TransitionType.SlideRight:
                    if (isPush)
                        transaction.SetCustomAnimations(Resource.Animation.enter_from_bottom, Resource.Animation.exit_to_top, Resource.Animation.enter_from_top, Resource.Animation.exit_to_bottom);
                    else
                        transaction.SetCustomAnimations(Resource.Animation.enter_from_top, Resource.Animation.exit_to_bottom, Resource.Animation.enter_from_bottom, Resource.Animation.exit_to_top);
                    break;
            }
        }

        /// <summary>
        /// The cast yields null, and the next line then throws, if the element is not a
        /// TransitionNavigationPage; the renderer is exported only for that type.
        /// </summary>
        private void UpdateTransitionType()
        {
            var page = Element as TransitionNavigationPage;
            _transitionType = page.TransitionType;
        }
    }
}
