// Stand-in for Rg.Plugins.Popup: the app only imports the namespace Rg.Plugins.Popup.Extensions
// (a using of a namespace that doesn't exist fails to compile), so it holds nothing else.
namespace Rg.Plugins.Popup.Extensions
{
    public static class PopupExtensions { }
}
