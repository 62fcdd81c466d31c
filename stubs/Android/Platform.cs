// Stand-in for Xamarin.Forms.Platform.Android(.AppCompat): FormsAppCompatActivity, the platform
// that shows the app's pages (main page and modal stack) and creates the renderers exported with
// [assembly: ExportRenderer] for the elements on them, and the renderer base classes the head extends.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;
using AndroidX.Fragment.App;
using Xamarin.Forms.Internals;
using AColor = Android.Graphics.Color;
using AView = Android.Views.View;

namespace Xamarin.Forms
{
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportRendererAttribute : HandlerAttribute
    {
        public ExportRendererAttribute(Type handler, Type target) : base(handler, target) { }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : AndroidX.AppCompat.App.AppCompatActivity
    {
        Application application;
        bool started, paused;
        public Platform Platform { get; private set; }

        protected void LoadApplication(Application application)
        {
            this.application = application;
            Platform = new Platform(this);
            application.PropertyChanged += (s, e) => { if (e.PropertyName == nameof(Application.MainPage)) Platform.SetPage(application.MainPage); };
            if (application.MainPage != null) Platform.SetPage(application.MainPage);
        }

        protected override void OnStart()
        {
            base.OnStart();
            if (!started && application != null) { started = true; application.SendStart(); }
        }

        protected override void OnPause() { base.OnPause(); paused = true; application?.SendSleep(); }

        protected override void OnResume()
        {
            base.OnResume();
            if (paused) { paused = false; application?.SendResume(); }
        }

        public override void OnBackPressed()
        {
            if (Platform?.SendBackButtonPressed() != true) base.OnBackPressed();
        }
    }

    public interface IVisualElementRenderer
    {
        VisualElement Element { get; }
        void SetElement(VisualElement element);
    }

    /// <summary>Shows the main page and the modal pages over it, and gives the elements on them
    /// their exported renderers.</summary>
    public class Platform : INavigation
    {
        public static readonly BindableProperty RendererProperty = BindableProperty.CreateAttached("Renderer", typeof(IVisualElementRenderer), typeof(Platform), null);
        readonly Context context;
        readonly List<Page> modals = new List<Page>();
        bool attachQueued;

        internal Platform(Context context) { this.context = context; Current = this; }

        public static Platform Current { get; private set; }
        public Page Page { get; private set; }
        /// <summary>The page shown at the front: the top modal page, else the main page.</summary>
        public Page TopPage => modals.LastOrDefault() ?? Page;

        public static IVisualElementRenderer GetRenderer(VisualElement element) => (IVisualElementRenderer)element.GetValue(RendererProperty);

        internal void SetPage(Page page)
        {
            if (Page == page) return;
            Page?.SendDisappearing();
            if (Page == null) Application.Current.DescendantAdded += (s, e) =>
            {
                if (attachQueued) return;
                attachQueued = true;
                MainThread.Post(() => { attachQueued = false; Attach(Application.Current); });
            };
            Page = page;
            // The application's navigation reaches the platform; the main page's and each modal
            // page's own navigation go through it (Application sets that up).
            Application.Current.NavigationProxy.Inner = this;
            Attach(page);
            page.SendAppearing();
        }

        /// <summary>Creates the renderers of element and its children that have none yet.</summary>
        public void Attach(Element element)
        {
            if (element is VisualElement ve && GetRenderer(ve) == null)
            {
                ve.IsPlatformEnabled = true;
                var type = Registrar.Registered.GetHandlerType(ve.GetType()) ?? (ve is NavigationPage ? typeof(AppCompat.NavigationPageRenderer) : null);
                if (type != null)
                {
                    var renderer = (IVisualElementRenderer)(type.GetConstructor(new[] { typeof(Context) }) != null ? Activator.CreateInstance(type, context) : Activator.CreateInstance(type));
                    renderer.SetElement(ve);
                    ve.SetValue(RendererProperty, renderer);
                }
            }
            foreach (var child in ((IElementController)element).LogicalChildren.ToList()) Attach(child);
        }

        internal bool SendBackButtonPressed() => TopPage?.SendBackButtonPressed() ?? false;

        public IReadOnlyList<Page> ModalStack => modals.ToList();
        public IReadOnlyList<Page> NavigationStack => new List<Page>();

        public Task PushModalAsync(Page modal) => PushModalAsync(modal, true);

        public Task PushModalAsync(Page modal, bool animated)
        {
            TopPage?.SendDisappearing();
            modals.Add(modal);
            Attach(modal);
            modal.SendAppearing();
            return Task.CompletedTask;
        }

        public Task<Page> PopModalAsync() => PopModalAsync(true);

        public Task<Page> PopModalAsync(bool animated)
        {
            var modal = modals.Last();
            modals.Remove(modal);
            modal.SendDisappearing();
            TopPage?.SendAppearing();
            return Task.FromResult(modal);
        }

        Task INavigation.PushAsync(Page page) => throw new InvalidOperationException("PushAsync is not supported globally on Android, please use a NavigationPage.");
        Task INavigation.PushAsync(Page page, bool animated) => throw new InvalidOperationException("PushAsync is not supported globally on Android, please use a NavigationPage.");
        Task<Page> INavigation.PopAsync() => throw new InvalidOperationException("PopAsync is not supported globally on Android, please use a NavigationPage.");
        Task<Page> INavigation.PopAsync(bool animated) => throw new InvalidOperationException("PopAsync is not supported globally on Android, please use a NavigationPage.");
        Task INavigation.PopToRootAsync() => throw new InvalidOperationException("PopToRootAsync is not supported globally on Android, please use a NavigationPage.");
        Task INavigation.PopToRootAsync(bool animated) => throw new InvalidOperationException("PopToRootAsync is not supported globally on Android, please use a NavigationPage.");
        void INavigation.InsertPageBefore(Page page, Page before) => throw new InvalidOperationException("InsertPageBefore is not supported globally on Android, please use a NavigationPage.");
        void INavigation.RemovePage(Page page) => throw new InvalidOperationException("RemovePage is not supported globally on Android, please use a NavigationPage.");
    }

    public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
    {
        public ElementChangedEventArgs(TElement oldElement, TElement newElement) { OldElement = oldElement; NewElement = newElement; }
        public TElement OldElement { get; }
        public TElement NewElement { get; }
    }

    public abstract class VisualElementRenderer<TElement> : global::Android.Views.ViewGroup, IVisualElementRenderer where TElement : VisualElement
    {
        protected VisualElementRenderer(Context context) : base(context) { }
        public TElement Element { get; private set; }
        VisualElement IVisualElementRenderer.Element => Element;
        public event EventHandler<ElementChangedEventArgs<TElement>> ElementChanged;

        public void SetElement(VisualElement element)
        {
            var old = Element;
            if (old != null) old.PropertyChanged -= OnElementPropertyChanged;
            Element = (TElement)element;
            if (Element != null) Element.PropertyChanged += OnElementPropertyChanged;
            OnElementChanged(new ElementChangedEventArgs<TElement>(old, Element));
        }

        protected virtual void OnElementChanged(ElementChangedEventArgs<TElement> e) => ElementChanged?.Invoke(this, e);
        protected virtual void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e) { }
    }

    public abstract class ViewRenderer<TView, TNativeView> : VisualElementRenderer<TView> where TView : View where TNativeView : AView
    {
        protected ViewRenderer(Context context) : base(context) { }
        public TNativeView Control { get; private set; }

        protected void SetNativeControl(TNativeView control)
        {
            control.LayoutParameters = new global::Android.Views.ViewGroup.LayoutParams(-1, -2);
            Control = control;
            AddView(control);
        }
    }

    /// <summary>An EditText that shows the entry's text.</summary>
    public class EntryRenderer : ViewRenderer<Entry, EditText>
    {
        public EntryRenderer(Context context) : base(context) { }

        protected override void OnElementChanged(ElementChangedEventArgs<Entry> e)
        {
            if (e.NewElement != null && Control == null) SetNativeControl(new EditText(Context));
            if (e.NewElement != null) Control.Text = e.NewElement.Text;
            base.OnElementChanged(e);
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == Entry.TextProperty.PropertyName) Control.Text = Element.Text;
            base.OnElementPropertyChanged(sender, e);
        }
    }

    /// <summary>A SearchView that shows the search bar's text.</summary>
    public class SearchBarRenderer : ViewRenderer<SearchBar, SearchView>
    {
        public SearchBarRenderer(Context context) : base(context) { }

        protected override void OnElementChanged(ElementChangedEventArgs<SearchBar> e)
        {
            if (e.NewElement != null && Control == null) SetNativeControl(new SearchView(Context));
            base.OnElementChanged(e);
        }
    }

    public static class ColorExtensions
    {
        public static AColor ToAndroid(this Color self) =>
            new AColor((int)(byte)(255 * self.A) << 24 | (byte)(255 * self.R) << 16 | (byte)(255 * self.G) << 8 | (byte)(255 * self.B));
    }
}

namespace Xamarin.Forms.Platform.Android.AppCompat
{
    /// <summary>Runs each push and pop of its NavigationPage through a fragment transaction that
    /// the page transition is set up on.</summary>
    public class NavigationPageRenderer : VisualElementRenderer<NavigationPage>
    {
        public NavigationPageRenderer(Context context) : base(context) { }

        /// <summary>The transaction of the last push or pop, and whether it was a push.</summary>
        public FragmentTransaction LastTransaction { get; private set; }
        public bool LastWasPush { get; private set; }

        protected override void OnElementChanged(ElementChangedEventArgs<NavigationPage> e)
        {
            if (e.OldElement != null)
            {
                e.OldElement.PushRequested -= OnPush; e.OldElement.PopRequested -= OnPop; e.OldElement.PopToRootRequested -= OnPop;
                e.OldElement.Pushed -= OnShown; e.OldElement.Popped -= OnShown; e.OldElement.PoppedToRoot -= OnShown;
            }
            if (e.NewElement != null)
            {
                e.NewElement.PushRequested += OnPush; e.NewElement.PopRequested += OnPop; e.NewElement.PopToRootRequested += OnPop;
                e.NewElement.Pushed += OnShown; e.NewElement.Popped += OnShown; e.NewElement.PoppedToRoot += OnShown;
            }
            shown = e.NewElement?.CurrentPage;
            base.OnElementChanged(e);
        }

        Page shown;

        void OnPush(object sender, NavigationRequestedEventArgs e) => Switch(true);
        void OnPop(object sender, NavigationRequestedEventArgs e) => Switch(false);

        /// <summary>After a push or pop the page that left disappears and the one shown appears.</summary>
        void OnShown(object sender, NavigationEventArgs e)
        {
            if (shown == Element.CurrentPage) return;
            shown?.SendDisappearing();
            shown = Element.CurrentPage;
            Platform.Current.Attach(shown);
            shown.SendAppearing();
        }

        void Switch(bool isPush)
        {
            var transaction = new FragmentTransaction();
            SetupPageTransition(transaction, isPush);
            LastTransaction = transaction;
            LastWasPush = isPush;
        }

        protected virtual void SetupPageTransition(FragmentTransaction transaction, bool isPush) { }
    }
}
