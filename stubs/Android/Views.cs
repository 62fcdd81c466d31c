// Stand-in for Android.Views, Android.Widget and Android.Text: a tree of views that keeps what is
// set on it (text, colours, backgrounds, bitmaps), layouts inflated from the app's layout files,
// and toasts recorded for the phone's screen.
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;

namespace Android.Views
{
    public enum GravityFlags { Top = 0x30 }

    public class View
    {
        public View(Context context) { Context = context; }
        public Context Context { get; }
        public int Id { get; set; }
        public Drawable Background { get; set; }
        public ViewGroup.LayoutParams LayoutParameters { get; set; }
        public int[] Padding { get; private set; } = new int[4];
        public Content.Res.Resources Resources => Context.Resources;
        public void SetBackground(Drawable background) => Background = background;
        public void SetBackgroundColor(Color color) => Background = new ColorDrawable(color);
        public void SetPadding(int left, int top, int right, int bottom) => Padding = new[] { left, top, right, bottom };
        public void SetPaddingRelative(int start, int top, int end, int bottom) => Padding = new[] { start, top, end, bottom };
        public View FindViewById(int id) => Find(id);
        public T FindViewById<T>(int id) where T : View => Find(id) as T;
        protected virtual View Find(int id) => Id == id ? this : null;
    }

    public class ViewGroup : View
    {
        readonly List<View> children = new List<View>();
        public ViewGroup(Context context) : base(context) { }
        public IReadOnlyList<View> Children => children;
        public void AddView(View child) => children.Add(child);
        protected override View Find(int id) => base.Find(id) ?? children.Select(c => c.FindViewById(id)).FirstOrDefault(v => v != null);

        public class LayoutParams
        {
            public LayoutParams(int width, int height) { Width = width; Height = height; }
            public int Width { get; set; }
            public int Height { get; set; }
        }

        public class MarginLayoutParams : LayoutParams
        {
            public MarginLayoutParams(LayoutParams source) : base(source.Width, source.Height) { }
            public int[] Margins { get; private set; } = new int[4];
            public void SetMargins(int left, int top, int right, int bottom) => Margins = new[] { left, top, right, bottom };
        }
    }

    public class LayoutInflater
    {
        readonly Context context;
        internal LayoutInflater(Context context) { this.context = context; }

        /// <summary>Builds the views of a layout file: TextView elements become TextViews, the
        /// rest ViewGroups; android:id="@+id/name" gives the app's id of that name.</summary>
        public View Inflate(int resource, ViewGroup root)
        {
            var view = Build(XDocument.Load(Content.Res.Resources.FileOf(resource)).Root);
            root?.AddView(view);
            return view;
        }

        View Build(XElement e)
        {
            XNamespace android = "http://schemas.android.com/apk/res/android";
            View view;
            if (e.Name.LocalName == "TextView") view = new Widget.TextView(context) { Text = (string)e.Attribute(android + "text") };
            else { var group = new ViewGroup(context); foreach (var c in e.Elements()) group.AddView(Build(c)); view = group; }
            var id = (string)e.Attribute(android + "id");
            if (id != null) view.Id = context.Resources.GetIdentifier(id.Substring(id.IndexOf('/') + 1), "id", null);
            return view;
        }
    }
}

namespace Android.Widget
{
    using Android.Views;

    public enum ToastLength { Short = 0, Long = 1 }

    public class Toast
    {
        string text;
        public GravityFlags Gravity { get; private set; }
        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast { text = text };
        public void SetGravity(GravityFlags gravity, int xOffset, int yOffset) => Gravity = gravity;
        public void Show() { lock (PhoneState.Toasts) PhoneState.Toasts.Add(text); }
    }

    public class TextView : View
    {
        public TextView(Context context) : base(context) { }
        public string Text { get; set; }
        public Color TextColor { get; private set; }
        public void SetTextColor(Color color) => TextColor = color;
    }

    public class EditText : TextView
    {
        public EditText(Context context) : base(context) { }
        public Text.Method.IKeyListener KeyListener { get; set; }
        public Text.InputTypes InputType { get; set; }
    }

    public class AutoCompleteTextView : EditText
    {
        public AutoCompleteTextView(Context context) : base(context) { }
    }

    public class ImageView : View
    {
        public ImageView(Context context) : base(context) { }
        public Color? ColorFilter { get; private set; }
        public Bitmap Bitmap { get; private set; }
        public void SetColorFilter(Color color) => ColorFilter = color;
        public void SetImageBitmap(Bitmap bm) => Bitmap = bm;
    }

    /// <summary>A search field: the plate, the search icon, the text and the close button, with
    /// the system ids a SearchView's parts have.</summary>
    public class SearchView : ViewGroup
    {
        public SearchView(Context context) : base(context)
        {
            var r = context.Resources;
            AddView(new View(context) { Id = r.GetIdentifier("android:id/search_plate", null, null) });
            AddView(new ImageView(context) { Id = r.GetIdentifier("android:id/search_mag_icon", null, null) });
            AddView(new AutoCompleteTextView(context) { Id = r.GetIdentifier("android:id/search_src_text", null, null) });
            AddView(new ImageView(context) { Id = r.GetIdentifier("android:id/search_close_btn", null, null) });
        }
    }
}

namespace Android.Text
{
    [System.Flags]
    public enum InputTypes { ClassText = 1, ClassNumber = 2, NumberFlagSigned = 0x1000, NumberFlagDecimal = 0x2000 }
}

namespace Android.Text.Method
{
    public interface IKeyListener { InputTypes InputType { get; } }

    /// <summary>Accepts digits, and optionally a sign and the locale's decimal separator.</summary>
    public class DigitsKeyListener : IKeyListener
    {
        public bool Sign { get; private set; }
        public bool Decimal { get; private set; }
        public Java.Util.Locale Locale { get; private set; }
        public InputTypes InputType => InputTypes.ClassNumber | (Sign ? InputTypes.NumberFlagSigned : 0) | (Decimal ? InputTypes.NumberFlagDecimal : 0);
        public static DigitsKeyListener GetInstance(bool sign, bool @decimal) => new DigitsKeyListener { Sign = sign, Decimal = @decimal };
        public static DigitsKeyListener GetInstance(Java.Util.Locale locale, bool sign, bool @decimal) => new DigitsKeyListener { Locale = locale, Sign = sign, Decimal = @decimal };
    }
}
