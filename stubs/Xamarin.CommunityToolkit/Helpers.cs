// Stand-in for Xamarin.CommunityToolkit: LocalizationResourceManager (the app's texts looked up
// through its ResourceManager for the current culture, with PropertyChanged when the culture
// changes, so bindings to its indexer follow), LocalizedString, and XCT.Init.
using System;
using System.ComponentModel;
using System.Globalization;
using System.Resources;

namespace Xamarin.CommunityToolkit.Helpers
{
    public class LocalizationResourceManager : INotifyPropertyChanged
    {
        ResourceManager resourceManager;
        CultureInfo currentCulture = CultureInfo.CurrentUICulture;

        public static LocalizationResourceManager Current { get; } = new LocalizationResourceManager();

        public event PropertyChangedEventHandler PropertyChanged;

        public void Init(ResourceManager resource, CultureInfo initialCulture = null)
        {
            resourceManager = resource;
            CurrentCulture = initialCulture ?? CultureInfo.CurrentUICulture;
        }

        /// <summary>The text of a key in the current culture (null when the resources lack it).</summary>
        public string this[string text] =>
            (resourceManager ?? throw new InvalidOperationException("LocalizationResourceManager.Init was not called"))
                .GetString(text, currentCulture);

        /// <summary>Also becomes the UI culture of the app, so the app's resource classes follow it.</summary>
        public CultureInfo CurrentCulture
        {
            get => currentCulture;
            set
            {
                currentCulture = value;
                CultureInfo.CurrentUICulture = value;
                CultureInfo.DefaultThreadCurrentUICulture = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(null));
            }
        }
    }

    /// <summary>A text made by a function, announced again whenever the culture changes.</summary>
    public class LocalizedString : INotifyPropertyChanged
    {
        readonly Func<string> generator;

        public LocalizedString(Func<string> generator)
        {
            this.generator = generator;
            LocalizationResourceManager.Current.PropertyChanged += (s, e) =>
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Localized)));
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string Localized => generator();
    }
}

namespace Xamarin.CommunityToolkit
{
    public static class XCT
    {
        /// <summary>Nothing to set up: the stand-in has no platform part.</summary>
        public static void Init() { }
    }
}
