/*
 * Extends the Xamarin.Forms Entry with six bindable settings for border width, border color, a
 * focus color-change flag, a custom background color and separate Android and iOS corner radii.
 * Each setting lives in the bindable property system, and its CLR property only reads or writes
 * it.
 */
using Xamarin.Forms;

namespace BeldaNex
{
    public class BorderlessEntry : Entry
    {
        /// <summary>
        /// Every property here is registered with BindingMode.TwoWay as its default, so a binding
        /// that names no mode also writes changes made on the control back to its source.
        /// </summary>
        public static readonly BindableProperty BorderWidthProperty =
            BindableProperty.Create("BroderWidth", typeof(int), typeof(BorderlessEntry), null, BindingMode.TwoWay);
        /// <summary>
        /// The corner radius is stored once per platform name, each starting at 0, and setting one
        /// leaves the other unchanged.
        /// </summary>
        public static readonly BindableProperty BorderCornerRadiusAndoirdProperty =
            BindableProperty.Create("BorderCornerRadiusAndroid", typeof(int), typeof(BorderlessEntry), 0, BindingMode.TwoWay);
        public static readonly BindableProperty IsForcusColorChangeProperty =
            BindableProperty.Create("IsForcusColorChange", typeof(bool), typeof(BorderlessEntry),false, BindingMode.TwoWay);

        public static readonly BindableProperty BorderCornerRadiusIOSProperty =
            BindableProperty.Create("BorderCornerRadiusIOS", typeof(int), typeof(BorderlessEntry), 0, BindingMode.TwoWay);

        public static readonly BindableProperty BorderColorProperty =
            BindableProperty.Create("BorderColor", typeof(Color), typeof(BorderlessEntry), default(Color), BindingMode.TwoWay);
        /// <summary>
        /// The field name begins lowercase, but the registered name and its wrapper below are
        /// CustomBackgroundColor.
        /// </summary>
        public static readonly BindableProperty customBackgroundColorProperty =
            BindableProperty.Create("CustomBackgroundColor", typeof(Color), typeof(BorderlessEntry), default(Color), BindingMode.TwoWay);

        /// <summary>
        /// Setting a wrapper has the same effect as calling SetValue directly, including change
        /// notification.
        /// </summary>
        public int BorderWidth
        {
            get { return (int)GetValue(BorderWidthProperty); }
            set { SetValue(BorderWidthProperty, value); }
        }
        public bool IsForcusColorChange
        {
            get { return (bool)GetValue(IsForcusColorChangeProperty); }
            set { SetValue(IsForcusColorChangeProperty, value); }
        }
        public Color BorderColor
        {
            get { return (Color)GetValue(BorderColorProperty); }
            set { SetValue(BorderColorProperty, value); }
        }

        public Color CustomBackgroundColor
        {
            get { return (Color)GetValue(customBackgroundColorProperty); }
            set { SetValue(customBackgroundColorProperty, value); }
        }
        public int BorderCornerRadiusAndroid
        {
            get { return (int)GetValue(BorderCornerRadiusAndoirdProperty); }
            set { SetValue(BorderCornerRadiusAndoirdProperty, value); }
        }
        public int BorderCornerRadiusIOS
        {
            get { return (int)GetValue(BorderCornerRadiusIOSProperty); }
            set { SetValue(BorderCornerRadiusIOSProperty, value); }
        }
    }
}
