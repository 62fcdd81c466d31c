/*
 * Collects the icon-font glyphs and the font family names that Xamarin.Forms views need to draw
 * Font Awesome icons. A glyph is a one-character string, available as a constant in the nested
 * Icon class, through the Close and Check shortcuts and their wrapper properties, or as the
 * DescriptionAttribute text of an EnumIcon member. The glyph alone does not fix the look: the
 * caller pairs it with a family from GetFontFamily, which picks the light, regular, solid or
 * duotone font for the current platform. The family names are computed once, when the class's
 * static fields are initialized.
 */
using Xamarin.Forms;

namespace BeldaNex
{
    /// <summary>
    /// Mixes constants, instance properties and static members; the instance properties expose the
    /// same glyphs through an object, which data bindings need because they read properties, not
    /// constants.
    /// </summary>
    public class FontAwesomeIcon
    {
        /// <summary>
        /// Cross and tick, the glyphs that mark a rejected or an accepted tag.
        /// </summary>
        public const string Close = Icon.Delete;
        /// <summary>
        /// Both shortcuts are constant expressions over Icon members, so editing an Icon value
        /// changes them too. Assemblies compiled against the old value keep it until they are
        /// rebuilt, because const values are copied into the caller.
        /// </summary>
        public const string Check = Icon.Check;
        /// <summary>
        /// Read-only instance aliases of Close and Check that return the same strings and hold no
        /// state.
        /// </summary>
        public string ICON_TIMES => Close;
        public string ICON_CHECK => Check;
        /// <summary>
        /// Created once per FontAwesomeIcon instance. Its properties return the same glyphs as the
        /// outer constants, so the solid look still depends on pairing them with
        /// GetFontFamily(FontStyle.SOLID).
        /// </summary>
        public SolidIcons Solid { get; } = new SolidIcons();
        public class SolidIcons
        {
            public string Times => Close;
            /// <summary>
            /// Qualified with the outer class name because inside SolidIcons the bare name Check
            /// would bind to this property itself.
            /// </summary>
            public string Check => FontAwesomeIcon.Check;
        }

        /// <summary>
        /// Each member's glyph lives in its DescriptionAttribute and has to be read through
        /// reflection. The integer value is only the member's position, counting from Plus = 0
        /// (ChevronLeft = 1, ChevronRight = 2 and so on), and has no link to the glyph. Inserting a
        /// member shifts every later value, which matters wherever these integers are stored or
        /// compared.
        /// </summary>
        public enum EnumIcon
        {
            [System.ComponentModel.Description("\uF067")]
            Plus = 0,
            [System.ComponentModel.Description("\uF053")]
            ChevronLeft,
            [System.ComponentModel.Description("\uF054")]
            ChevronRight,
            [System.ComponentModel.Description("\uF055")]
            PlusCircle,
            [System.ComponentModel.Description("\uF056")]
            MinusCircle,
            [System.ComponentModel.Description("\uF044")]
            Edi,
            [System.ComponentModel.Description("\uF1F8")]
            Trash,
            [System.ComponentModel.Description("\uF080")]
            ChartBar,
            [System.ComponentModel.Description("\uF0C7")]
            Save,
            [System.ComponentModel.Description("\uF05E")]
            Cancel,
            [System.ComponentModel.Description("\uF15B")]
            File,
            [System.ComponentModel.Description("\uF007")]
            User,
            [System.ComponentModel.Description("\uF507")]
            UserTag,
            [System.ComponentModel.Description("\uF133")]
            Calendar,
            [System.ComponentModel.Description("\uF073")]
            Calendar_Alt,
            [System.ComponentModel.Description("\uF024")]
            Flag,
            [System.ComponentModel.Description("\uF105")]
            AngleRight,
            [System.ComponentModel.Description("\uF0C6")]
            Paperclip,
            [System.ComponentModel.Description("\uF0CB")]
            Number,
            [System.ComponentModel.Description("\uF078")]
            ChevronDown,
            [System.ComponentModel.Description("\uF077")]
            ChevronUp,
            [System.ComponentModel.Description("\uF0C0")]
            GroupUser,
            [System.ComponentModel.Description("\uF234")]
            UserPlus,
            [System.ComponentModel.Description("\uF05A")]
            InfoCircle,
            [System.ComponentModel.Description("\uF1DA")]
            History,
            [System.ComponentModel.Description("\uF075")]
            Comment,
            [System.ComponentModel.Description("\uF4A5")]
            Comment_Alt_Exclamation,
            [System.ComponentModel.Description("\uF086")]
            Comments,
            [System.ComponentModel.Description("\uF4AD")]
            Comment_Dot,
            [System.ComponentModel.Description("\uF36F")]
            Appstore,
            /// <summary>
            /// Find and Search carry the same glyph, as do Delete and TimeX, Circlecheck and
            /// Checkcircle, and Mapmarkeralt and MapMarkerAlt. They remain distinct enum values, so
            /// looking up a member by its glyph text matches more than one.
            /// </summary>
            [System.ComponentModel.Description("\uF002")]
            Find,
            [System.ComponentModel.Description("\uF1D8")]
            Send,
            [System.ComponentModel.Description("\uF00D")]
            Delete,
            [System.ComponentModel.Description("\uF04B")]
            Play,
            [System.ComponentModel.Description("\uF00C")]
            Check,
            [System.ComponentModel.Description("\uF06E")]
            Eye,
            [System.ComponentModel.Description("\uF070")]
            EyeSlash,
            [System.ComponentModel.Description("\uF057")]
            TimescircleX,
            [System.ComponentModel.Description("\uF0C5")]
            Copy,
            [System.ComponentModel.Description("\uF80C")]
            Home_Lg_Alt,
            [System.ComponentModel.Description("\uF675")]
            Megaphone,
            [System.ComponentModel.Description("\uF2BB")]
            Address_Card,
            [System.ComponentModel.Description("\uF40E")]
            Window,
            [System.ComponentModel.Description("\uF51E")]
            Coins,
            [System.ComponentModel.Description("\uF145")]
            Ticket,
            [System.ComponentModel.Description("\uF733")]
            BallotCheck,
            [System.ComponentModel.Description("\uF570")]
            FileInvoice,
            [System.ComponentModel.Description("\uF39B")]
            Ellipsis_H_Alt,
            [System.ComponentModel.Description("\uF029")]
            QRCode,
            [System.ComponentModel.Description("\uF08B")]
            SignOut,
            [System.ComponentModel.Description("\uF00D")]
            TimeX,
            [System.ComponentModel.Description("\uF2F1")]
            Refresh,
            [System.ComponentModel.Description("\uF058")]
            Circlecheck,
            [System.ComponentModel.Description("\uF111")]
            Circle,
            [System.ComponentModel.Description("\uF0F3")]
            Bell,
            [System.ComponentModel.Description("\uF66F")]
            Landmark,
            [System.ComponentModel.Description("\uF142")]
            Ellipsis_v,
            [System.ComponentModel.Description("\uF004")]
            Heart,
            [System.ComponentModel.Description("\uF1E0")]
            ShareAlt,
            [System.ComponentModel.Description("\uF002")]
            Search,
            [System.ComponentModel.Description("\uF290")]
            ShopingBag,
            [System.ComponentModel.Description("\uF017")]
            Clock,
            [System.ComponentModel.Description("\uF068")]
            Minus,
            [System.ComponentModel.Description("\uF02D")]
            Book,
            [System.ComponentModel.Description("\uF304")]
            Pen,
            [System.ComponentModel.Description("\uF4FF")]
            UserEdit,
            [System.ComponentModel.Description("\uF10B")]
            Mobile,
            [System.ComponentModel.Description("\uF1CB")]
            CodePen,
            [System.ComponentModel.Description("\uF24E")]
            BalanceScale,
            [System.ComponentModel.Description("\uF07A")]
            ShopingCard,
            [System.ComponentModel.Description("\uF217")]
            ShopingCardPlus,
            [System.ComponentModel.Description("\uF013")]
            Cog,
            [System.ComponentModel.Description("\uF0EB")]
            Lightbulb,
            [System.ComponentModel.Description("\uF673")]
            LightbulbSlash,
            [System.ComponentModel.Description("\uF030")]
            Camera,
            [System.ComponentModel.Description("\uF2BD")]
            UserCircle,
            [System.ComponentModel.Description("\uF0E0")]
            Envelope,
            [System.ComponentModel.Description("\uF023")]
            Lock,
            [System.ComponentModel.Description("\uF2C2")]
            IDCard,
            [System.ComponentModel.Description("\uF0C9")]
            Bars,
            [System.ComponentModel.Description("\uF554")]
            Walking,
            [System.ComponentModel.Description("\uF015")]
            Home,
            [System.ComponentModel.Description("\uF322")]
            ChevronDoubleDown,
            [System.ComponentModel.Description("\uF0AC")]
            Globe,
            [System.ComponentModel.Description("\uF058")]
            Checkcircle,
            [System.ComponentModel.Description("\uF3C5")]
            Mapmarkeralt,
            [System.ComponentModel.Description("\uF737")]
            Clipboardlistcheck,
            [System.ComponentModel.Description("\uF325")]
            ChevronDoubleUp,
            [System.ComponentModel.Description("\uF500")]
            UserFriends,
            [System.ComponentModel.Description("\uF63D")]
            UsersClass,
            [System.ComponentModel.Description("\uF3C5")]
            MapMarkerAlt,
            [System.ComponentModel.Description("\uF545")]
            Ruler,
            [System.ComponentModel.Description("\uF887")]
            SortNumericUpAlt,
            [System.ComponentModel.Description("\uF336")]
            BadgeCheck,
            [System.ComponentModel.Description("\uF56B")]
            FeatherAlt,
            [System.ComponentModel.Description("\uF2ED")]
            TraskAlt,
            [System.ComponentModel.Description("\uF8DD")]
            SignalStream
        }

        /// <summary>
        /// On Android the family is an asset path, with the text after # naming the family inside
        /// the file; other platforms get a plain font name. Device.RuntimePlatform is read only
        /// once, during static initialization.
        /// </summary>
        private static readonly string _LightStyle = Device.RuntimePlatform == "Android" ? "Fonts/fa-light-300.ttf#FontAwesome" : "FontAwesome5Pro-Light";
        private static readonly string _RegularStyle = Device.RuntimePlatform == "Android" ? "Fonts/fa-regular-400.ttf#FontAwesome" : "FontAwesome5Pro-Regular";
        private static readonly string _SolidStyle = Device.RuntimePlatform == "Android" ? "Fonts/fa-solid-900.ttf#FontAwesome" : "FontAwesome5Pro-Solid";
        private static readonly string _DuotoneStyle = Device.RuntimePlatform == "Android" ? "Fonts/fa-duotone-900.ttf#FontAwesome" : "FontAwesome5Duotone-Solid";

        /// <summary>
        /// Numbering starts at 1, so default(FontStyle) is 0 and matches no case in GetFontFamily.
        /// </summary>
        public enum FontStyle
        {
            LIGHT = 1,
            REGULAR = 2,
            SOLID = 3,
            DUOTONE = 4
        }

        /// <summary>
        /// Holds the same glyph strings as EnumIcon but as compile-time constants, which code can
        /// use directly and XAML can reach through x:Static. Some names differ from their enum
        /// counterparts (Edit and Edi, Badge_Check and BadgeCheck, TrashAlt and TraskAlt), so a
        /// member cannot be mapped between the two by its name.
        /// </summary>
        public class Icon
        {
            public const string Plus = "\uF067";
            public const string ChevronLeft = "\uF053";
            public const string ChevronRight = "\uF054";
            public const string PlusCircle = "\uF055";
            public const string MinusCircle = "\uF056";
            public const string Edit = "\uF044";
            public const string Trash = "\uF1F8";
            public const string ChartBar = "\uF080";
            public const string Save = "\uF0C7";
            public const string Cancel = "\uF05E";
            public const string File = "\uF15B";
            public const string User = "\uF007";
            public const string UserTag = "\uF507";
            public const string Calendar = "\uF133";
            public const string Calendar_Alt = "\uF073";
            public const string Flag = "\uF024";
            public const string AngleRight = "\uF105";
            public const string Paperclip = "\uF0C6";
            public const string Number = "\uF0CB";
            public const string ChevronDown = "\uF078";
            public const string GroupUser = "\uF0C0";
            public const string UserPlus = "\uF234";
            public const string InfoCircle = "\uF05A";
            public const string History = "\uF1DA";
            public const string Comment = "\uF075";
            public const string Comment_Alt_Exclamation = "\uF4A5";
            public const string Comments = "\uF086";
            public const string Comment_Dot = "\uF4AD";
            public const string Appstore = "\uF36F";
            /// <summary>
            /// Find and Search hold the same character, so either constant renders the same glyph.
            /// </summary>
            public const string Find = "\uF002";
            public const string Send = "\uF1D8";
            /// <summary>
            /// TimeX holds this same character, and the outer Close constant takes its value from
            /// Delete.
            /// </summary>
            public const string Delete = "\uF00D";
            public const string Play = "\uF04B";
            public const string Check = "\uF00C";
            public const string Eye = "\uF06E";
            public const string EyeSlash = "\uF070";
            public const string TimescircleX = "\uF057";
            public const string Copy = "\uF0C5";
            public const string Home_Lg_Alt = "\uF80C";
            public const string Megaphone = "\uF675";
            public const string Address_Card = "\uF2BB";
            public const string Window = "\uF40E";
            public const string Coins = "\uF51E";
            public const string Ticket = "\uF145";
            public const string BallotCheck = "\uF733";
            public const string FileInvoice = "\uF570";
            public const string Ellipsis_H_Alt = "\uF39B";
            public const string QRCode = "\uF029";
            public const string SignOut = "\uF08B";
            public const string TimeX = "\uF00D";
            public const string Refresh = "\uF2F1";
            public const string Circlecheck = "\uF058";
            public const string Circle = "\uF111";
            public const string Bell = "\uF0F3";
            public const string Landmark = "\uF66F";
            public const string Ellipsis_v = "\uF142";
            public const string Heart = "\uF004";
            public const string ShareAlt = "\uF1E0";
            public const string Search = "\uF002";
            public const string ShopingBag = "\uF290";
            public const string Clock = "\uF017";
            public const string Minus = "\uF068";
            public const string Book = "\uF02D";
            public const string Pen = "\uF304";
            public const string Lightbulb= "\uF0eb";
            public const string LightbulbSlash = "\uF673";
            public const string Envelope = "\uF0E0";
            public const string Lock = "\uF023";
            public const string IDCard = "\uF2C2";
            public const string Bars = "\uf0c9";
            public const string Walking = "\uF554";
            public const string Home = "\uF015";
            public const string ChevronDoubleDown = "\uF322";
            public const string Globe = "\uF0AC";
            public const string Checkcircle = "\uF058";
            public const string Mapmarkeralt = "\uF3C5";
            public const string Clipboardlistcheck = "\uF737";
            public const string ChevronDoubleUp = "\uF325";
            public const string UserFriends = "\uF500";
            public const string UsersClass = "\uF63D";
            /// <summary>
            /// C# treats MapMarkerAlt and Mapmarkeralt as distinct identifiers because they differ
            /// in case; both hold the same glyph.
            /// </summary>
            public const string MapMarkerAlt= "\uF3C5";
            public const string Ruler = "\uF545";
            public const string SortNumericUpAlt = "\uF887";
            public const string Badge_Check = "\uF336";
            public const string FeatherAlt = "\uF56B";
            public const string TrashAlt = "\uF2ED";
            public const string SignalStream = "\uF8DD";
        }

        /// <summary>
        /// Maps the style to one of the four family strings computed at static initialization;
        /// called with no argument it returns the solid family. A value outside the enum, such as
        /// (FontStyle)0, falls to the default branch and returns the empty string set at the start,
        /// without throwing.
        /// </summary>
        public static string GetFontFamily(FontStyle style = FontStyle.SOLID)
        {
            string fontType = "";
            switch (style)
            {
                case FontStyle.LIGHT:
                    fontType = _LightStyle;
                    break;
                case FontStyle.REGULAR:
                    fontType = _RegularStyle;
                    break;
                case FontStyle.SOLID:
                    fontType = _SolidStyle;
                    break;
                case FontStyle.DUOTONE:
                    fontType = _DuotoneStyle;
                    break;
                default:
                    break;
            }
            return fontType;
        }
    }
}
