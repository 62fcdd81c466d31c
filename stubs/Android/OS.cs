// Stand-in for Android.OS and Android.Runtime: bundles, the build version, storage folder names,
// and the attributes and hooks that Xamarin.Android's generated code uses.
using System;

namespace Android.OS
{
    public class Bundle { }

    public enum BuildVersionCodes { Lollipop = 21, LollipopMr1 = 22 }

    public static class Build
    {
        public static class VERSION
        {
            public static BuildVersionCodes SdkInt => (BuildVersionCodes)App.PhoneState.SdkInt;
        }
    }

    public static class Environment
    {
        public const string DirectoryPictures = "Pictures";
    }
}

namespace Android.Runtime
{
    [AttributeUsage(AttributeTargets.All)]
    public sealed class PreserveAttribute : Attribute
    {
        public bool AllMembers { get; set; }
    }

    public static class ResourceIdManager
    {
        /// <summary>Resource ids are final when the app is built, so there is nothing to update.</summary>
        public static void UpdateIdValues() { }
    }
}
