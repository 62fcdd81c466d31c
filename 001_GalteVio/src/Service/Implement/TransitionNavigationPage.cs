/*
 * Defines a navigation page that carries a bindable transition type and has its bar colored with
 * the app's main background, plus an extension method that pushes a page onto it. The extension
 * writes the transition type only on its first call with a non-null navigation page, because a
 * static flag is shared by all callers. Later calls push the page but leave the type unchanged.
 */
using GalteVio.Enums;
using Xamarin.Forms;

namespace GalteVio.Service.Implement
{
    public class TransitionNavigationPage : NavigationPage
    {
        /// <summary>
        /// Bindable backing store for TransitionType, defaulting to SlideFromLeft when nothing sets
        /// it.
        /// </summary>
        public static readonly BindableProperty TransitionTypeProperty =
    BindableProperty.Create(
                "TransitionType",
                typeof(EnumList.TransitionType),
                typeof(TransitionNavigationPage),
                EnumList.TransitionType.SlideFromLeft);
        public EnumList.TransitionType TransitionType
        {
            get { return (EnumList.TransitionType)GetValue(TransitionTypeProperty); }
            set { SetValue(TransitionTypeProperty, value); }
        }

        public TransitionNavigationPage()
        {
            BarBackgroundColor = App.MainBackground;
        }

        public TransitionNavigationPage(Page root) : base(root)
        {
            BarBackgroundColor = App.MainBackground;
        }
    }

    public static class TransitionNavigationPageExtension
    {
        /// <summary>
        /// Shared by every call in the process; once true, it is never reset here.
        /// </summary>
        static bool IsHas = false;
        public static void Transition(this Page Page, TransitionNavigationPage ParentNavigationPage, Enums.EnumList.TransitionType TransitionType)
        {
            if (ParentNavigationPage != null)
            {
                // The type passed on the first call with a non-null parent sticks; for example, a
                // first call with SlideFromLeft followed by a call with another type still leaves
                // SlideFromLeft.
                if(!IsHas)
                {
                    ParentNavigationPage.TransitionType = TransitionType;
                    IsHas = true;
                }
               
                // Runs whenever the parent is non-null, whatever the flag says; the returned task
                // is not awaited.
                ParentNavigationPage.PushAsync(Page);
            };
        }
    }
}
