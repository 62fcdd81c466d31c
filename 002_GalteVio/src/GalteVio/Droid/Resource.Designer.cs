#pragma warning disable 1591

namespace GalteVio.Droid {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "13.1.0.5")]
    public partial class Resource {
        
        static Resource() {
            global::Android.Runtime.ResourceIdManager.UpdateIdValues();
        }
        
        public partial class Animation {
            
            public const int enter_from_bottom = 2130771996;
            
            public const int enter_from_left = 2130771997;
            
            public const int enter_from_right = 2130771999;
            
            public const int enter_from_top = 2130772000;
            
            public const int exit_to_bottom = 2130772003;
            
            public const int exit_to_left = 2130772004;
            
            public const int exit_to_right = 2130772006;
            
            public const int exit_to_top = 2130772007;
            
            public const int flip_horizontal_in = 2130772010;
            
            public const int flip_horizontal_out = 2130772011;
            
            public const int flip_vertical_in = 2130772012;
            
            public const int flip_vertical_out = 2130772013;
            
            public const int fade_in = 2130772022;
            
            public const int fade_out = 2130772023;
            
            static Animation() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Animation() {
            }
        }
        
        public partial class Drawable {
            
            public const int ic_close = 2131230720;
            
            public const int ic_search = 2131230721;
            
            public const int icon = 2131230722;
            
            public const int icon_Pin_53x83 = 2131230723;
            
            static Drawable() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Drawable() {
            }
        }
        
        public partial class Id {
            
            public const int InfoWindowSubtitle = 2131361792;
            
            public const int InfoWindowTitle = 2131361793;
            
            static Id() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Id() {
            }
        }
        
        public partial class Layout {
            
            public const int map_info_window = 2131558400;
            
            static Layout() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Layout() {
            }
        }
    }
}
