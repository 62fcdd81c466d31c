// Stand-in for Android.Content, Android.Content.PM, Android.Content.Res, Android.Util and Android.Net:
// contexts, intents and the app's resources, read from the Resources folder shipped beside the app.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Android.App;
using Android.Views;

namespace Android.Content
{
    public abstract class Context
    {
        public const string LayoutInflaterService = "layout_inflater";
        Res.Resources resources;
        public Res.Resources Resources => resources ?? (resources = new Res.Resources());

        public object GetSystemService(string name) => name == LayoutInflaterService ? new LayoutInflater(this) : null;

        public Java.IO.File GetExternalFilesDir(string type) =>
            new Java.IO.File(Path.Combine(PhoneState.DataDir, "external", type ?? ""));

        /// <summary>Starts an activity of this app, or hands a view intent's uri to another app.</summary>
        public void StartActivity(Intent intent)
        {
            if (intent.Component != null) Activity.Launch(intent);
            else if (intent.Action == Intent.ActionView) lock (PhoneState.OpenedUris) PhoneState.OpenedUris.Add(intent.Data?.ToString());
        }
    }

    public class ContextWrapper : Context { }

    [Flags]
    public enum ActivityFlags { NewTask = 0x10000000 }

    public class Intent
    {
        public const string ActionView = "android.intent.action.VIEW";
        public Intent(Context packageContext, Type type) { Component = type; }
        public Intent(string action, Net.Uri uri) { Action = action; Data = uri; }
        public Type Component { get; }
        public string Action { get; }
        public Net.Uri Data { get; }
        public ActivityFlags Flags { get; private set; }
        public Intent AddFlags(ActivityFlags flags) { Flags |= flags; return this; }
    }
}

namespace Android.Content.PM
{
    [Flags]
    public enum ConfigChanges { Orientation = 0x80, ScreenLayout = 0x100, UiMode = 0x200, ScreenSize = 0x400, SmallestScreenSize = 0x800 }
    public enum ScreenOrientation { Portrait = 1 }
}

namespace Android.Content.Res
{
    /// <summary>Resource ids: the app's come from its generated Resource class and name files in
    /// the Resources folder beside the app; the system's (package "android") are listed here.</summary>
    public class Resources
    {
        static readonly string[] SystemNames = { "dimen/status_bar_height", "id/search_plate", "id/search_mag_icon", "id/search_close_btn", "id/search_src_text" };
        const int SystemBase = 0x01050000;
        static Dictionary<int, string> appIds;

        public Util.DisplayMetrics DisplayMetrics => new Util.DisplayMetrics();

        /// <summary>name may be "package:type/name"; otherwise type and package are given apart.</summary>
        public int GetIdentifier(string name, string defType, string defPackage)
        {
            var package = defPackage;
            if (name.Contains(":")) { package = name.Substring(0, name.IndexOf(':')); name = name.Substring(name.IndexOf(':') + 1); }
            if (name.Contains("/")) { defType = name.Substring(0, name.IndexOf('/')); name = name.Substring(name.IndexOf('/') + 1); }
            var key = defType + "/" + name;
            if (package == "android") { var i = Array.IndexOf(SystemNames, key); return i < 0 ? 0 : SystemBase + i; }
            return AppIds().FirstOrDefault(p => p.Value == key).Key;
        }

        public int GetDimensionPixelOffset(int id)
        {
            if (id == SystemBase) return (int)(24 * PhoneState.Density); // status_bar_height: 24dp
            throw new NotFoundException("Resource ID #0x" + id.ToString("x"));
        }

        /// <summary>"type/name" of an app resource id, or null.</summary>
        public static string NameOf(int id) => AppIds().TryGetValue(id, out var n) ? n : null;

        /// <summary>The file of an app resource (Resources/type/name.*).</summary>
        public static string FileOf(int id)
        {
            var name = NameOf(id) ?? throw new NotFoundException("Resource ID #0x" + id.ToString("x"));
            var folder = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(name));
            return Directory.GetFiles(folder, Path.GetFileName(name) + ".*").First();
        }

        static Dictionary<int, string> AppIds()
        {
            if (appIds != null) return appIds;
            var ids = new Dictionary<int, string>();
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (asm.IsDynamic) continue;
                Type[] types;
                try { types = asm.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
                foreach (var t in types.Where(t => t.Name == "Resource" && t.GetCustomAttributes(typeof(System.CodeDom.Compiler.GeneratedCodeAttribute), false).Length > 0))
                    foreach (var nested in t.GetNestedTypes())
                        foreach (var f in nested.GetFields().Where(f => f.IsLiteral && f.FieldType == typeof(int)))
                            ids[(int)f.GetValue(null)] = nested.Name.ToLowerInvariant().Replace("animation", "anim") + "/" + f.Name;
            }
            return appIds = ids;
        }

        public class NotFoundException : Exception { public NotFoundException(string message) : base(message) { } }
    }
}

namespace Android.Util
{
    public class DisplayMetrics
    {
        public float Density => PhoneState.Density;
        public int WidthPixels => PhoneState.WidthPixels;
        public int HeightPixels => PhoneState.HeightPixels;
    }
}

namespace Android.Net
{
    public class Uri
    {
        readonly string text;
        Uri(string text) { this.text = text; }
        public static Uri Parse(string uriString) => new Uri(uriString);
        public override string ToString() => text;
    }
}
