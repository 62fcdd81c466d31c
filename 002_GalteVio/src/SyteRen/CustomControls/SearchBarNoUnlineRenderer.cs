/*
 * Restyles the Android native search view behind a SearchBarNoUnline element, using the element's
 * colors, border width and corner radius, and strips the underline from the search plate. All the
 * work happens in OnElementChanged after the base renderer has created Control. There are two
 * paths: on API levels Lollipop and LollipopMr1 the existing icons and text are tinted, while on
 * every other version the icons are replaced with recolored bitmaps decoded from app resources.
 */
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Widget;
using BeldaNex;
using GalteVio.Common.Utils;
using GalteVio.Droid;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(SearchBarNoUnline), typeof(SyteRen.CustomControls.SearchBarNoUnlineRenderer))]

namespace SyteRen.CustomControls
{
  public class SearchBarNoUnlineRenderer : SearchBarRenderer
  {
    /// <summary>
    /// Hands MainApplication.ActivityContext to the SearchBarRenderer base instead of taking a
    /// context parameter.
    /// </summary>
    public SearchBarNoUnlineRenderer() : base(GalteVio.Droid.MainApplication.ActivityContext)
    {

    }

    protected override void OnElementChanged(ElementChangedEventArgs<SearchBar> e)
    {
      // The base call has to run first, because it creates Control, the native SearchView that
      // every later step looks up children in.
      base.OnElementChanged(e);

      var searchBar = e.NewElement as SearchBarNoUnline;
      GradientDrawable gd = new GradientDrawable();

      if (this.Control != null)
      {
        // Only API 21 and 22 take this branch; the else branch covers every other SDK level.
        if (Android.OS.Build.VERSION.SdkInt == Android.OS.BuildVersionCodes.Lollipop || Android.OS.Build.VERSION.SdkInt == Android.OS.BuildVersionCodes.LollipopMr1)
        {
          SearchBarNoUnline searchView = (SearchBarNoUnline)Element;
          GradientDrawable gradientDrawable = new GradientDrawable();
          gradientDrawable.SetColor(searchView.BackgroundColor.ToAndroid());
          gradientDrawable.SetCornerRadius(searchView.CornerRadius);
          gradientDrawable.SetStroke(searchView.BorderWidth, searchView.BorderColor.ToAndroid());

          // This drawable has a zero-width transparent stroke and no fill, so putting it on the
          // search plate hides the plate's underline.
          GradientDrawable gradientDrawabMren = new GradientDrawable();
          gradientDrawabMren.SetStroke(0, Android.Graphics.Color.Transparent);
          Control.SetPadding(-30, 0, -20, 0);

          if (Control != null)
          {
            // Set default back ground of searchbar to custom gradient, which has corner radius and rounded corners. 
            Control.Background = gradientDrawable;
          }

          // The framework child views are found by name with the full "android:id/..." form,
          // because their ids are not exposed as constants here.
          int plateID = this.Resources.GetIdentifier("android:id/search_plate", null, null);
          Android.Views.View plateView = Control.FindViewById(plateID);
          plateView.Background = gradientDrawabMren;


          int searchIconID = this.Resources.GetIdentifier("android:id/search_mag_icon", null, null);
          ImageView searchIconView = Control.FindViewById(searchIconID) as ImageView;
          // On this path the stock magnifier and close icons are kept and only recolored through a
          // color filter.
          searchIconView.SetColorFilter(searchView.MagIconColor.ToAndroid());

          int searchCloseBtnID = this.Resources.GetIdentifier("android:id/search_close_btn", null, null);
          ImageView searchCloseIconView = Control.FindViewById(searchCloseBtnID) as ImageView;
          searchCloseIconView.SetColorFilter(searchView.CloseButtonColor.ToAndroid());

          int searchSrcTextID = this.Resources.GetIdentifier("android:id/search_src_text", null, null);
          EditText searchSrcTextView = Control.FindViewById(searchSrcTextID) as EditText;
          searchSrcTextView.SetTextColor(searchBar.TextColor.ToAndroid());

          // Both padding calls set the same values: 5 at the start and -20 at the bottom.
          searchSrcTextView.SetPaddingRelative(5, 0, 0, -20);
          searchSrcTextView.SetPadding(5, 0, 0, -20);
        }
        else
        {
          // Defaults are square corners, a black stroke of BorderWidth and a white fill. Each one
          // is overridden only when the element sets a value, so CornerRadius 8 gives
          // SetCornerRadius(8f) while 0 keeps the corners square.
          gd.SetCornerRadius(0);
          gd.SetStroke(searchBar.BorderWidth, Xamarin.Forms.Color.Black.ToAndroid());
          gd.SetColor(Xamarin.Forms.Color.White.ToAndroid());
          // A color whose hex string is exactly "#00000000" keeps the default, so that value can't
          // be used to pick a transparent border or fill.
          if (searchBar.BorderColor.GetHexString() != "#00000000")
          {
            gd.SetStroke(searchBar.BorderWidth, searchBar.BorderColor.ToAndroid());
          }
          if (searchBar.BackgroundColor.GetHexString() != "#00000000")
          {
            gd.SetColor(searchBar.BackgroundColor.ToAndroid());
          }
          if (searchBar.CornerRadius != 0)
          {
            gd.SetCornerRadius((float)searchBar.CornerRadius);
          }
          //Remove searchbar line
          int plateID = this.Resources.GetIdentifier("android:id/search_plate", null, null);
          Android.Views.View plate = Control.FindViewById(plateID);
          plate.SetBackgroundColor(Android.Graphics.Color.Transparent);


          // The icon bitmap is scaled to 50x50 and then drawn onto itself with a SrcIn filter.
          // SrcIn keeps each pixel's alpha and replaces its color with MagIconColor.
          Bitmap bitmap_org = BitmapFactory.DecodeResource(this.Resources, Resource.Drawable.ic_search);
          bitmap_org = Bitmap.CreateScaledBitmap(bitmap_org, 50, 50, true);
          Paint paint = new Paint();
          paint.SetColorFilter(new PorterDuffColorFilter(searchBar.MagIconColor.ToAndroid(), PorterDuff.Mode.SrcIn));
          Canvas canvas = new Canvas(bitmap_org);
          canvas.DrawBitmap(bitmap_org, 0, 0, paint);

          //To Set searchbar icon
          int immageId = this.Resources.GetIdentifier("android:id/search_mag_icon", null, null);
          ImageView imgView = (ImageView)Control.FindViewById(immageId);

          //Set to image view
          imgView.SetImageBitmap(bitmap_org);



          // The close icon goes through the same recolor at 30x30, reusing the paint after
          // swapping its filter to CloseButtonColor.
          Bitmap bitmap_cancel = BitmapFactory.DecodeResource(this.Resources, Resource.Drawable.ic_close);
          bitmap_cancel = Bitmap.CreateScaledBitmap(bitmap_cancel, 30, 30, true);

          paint.SetColorFilter(new PorterDuffColorFilter(searchBar.CloseButtonColor.ToAndroid(), PorterDuff.Mode.SrcIn));
          canvas = new Canvas(bitmap_cancel);
          canvas.DrawBitmap(bitmap_cancel, 0, 0, paint);

          int immageIdCancel = this.Resources.GetIdentifier("android:id/search_close_btn", null, null);
          ImageView imgViewCancel = Control.FindViewById<ImageView>(immageIdCancel);

          //Set to image view
          imgViewCancel.SetImageBitmap(bitmap_cancel);

          int searchPlateID = this.Resources.GetIdentifier("android:id/search_src_text", null, null);
          AutoCompleteTextView searchSrcTextView = Control.FindViewById<AutoCompleteTextView>(searchPlateID);
          searchSrcTextView.SetTextColor(searchBar.TextColor.ToAndroid());
          // gd is applied last, after all three of its optional overrides have been decided.
          Control.SetBackground(gd);
        }
      }
    }
  }
}
