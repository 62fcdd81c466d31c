// Stand-in for Rg.Plugins.Popup: PopupNavigation.Instance keeps the stack of open popups.
// Each call may come from any thread: the change is made on the main thread (at once when called
// there, else queued in call order), and the returned Task completes once the stack has changed
// and the page's lifecycle has run.
// A pushed page gets Application.Current as its Parent, so app resources reach it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Services
{
    public interface IPopupNavigation
    {
        IReadOnlyList<PopupPage> PopupStack { get; }
        Task PushAsync(PopupPage page, bool animate = true);
        Task PopAsync(bool animate = true);
        Task PopAllAsync(bool animate = true);
        Task RemovePageAsync(PopupPage page, bool animate = true);
    }

    public static class PopupNavigation
    {
        public static IPopupNavigation Instance { get; } = new PopupStackNavigation();
    }

    internal sealed class PopupStackNavigation : IPopupNavigation
    {
        readonly List<PopupPage> stack = new List<PopupPage>();

        /// <summary>A snapshot, top last.</summary>
        public IReadOnlyList<PopupPage> PopupStack { get { lock (stack) return stack.ToArray(); } }

        public Task PushAsync(PopupPage page, bool animate = true) => OnMainThread(() =>
        {
            lock (stack)
            {
                if (stack.Contains(page))
                    return Task.CompletedTask;
                stack.Add(page);
            }
            page.Parent = Application.Current;
            return page.AppearAsync();
        });

        public Task PopAsync(bool animate = true) => OnMainThread(() =>
        {
            PopupPage page;
            lock (stack)
                page = stack.LastOrDefault();
            return page == null ? Task.CompletedTask : Remove(page);
        });

        public Task PopAllAsync(bool animate = true) => OnMainThread(() =>
        {
            PopupPage[] pages;
            lock (stack)
            {
                pages = stack.ToArray();
                stack.Clear();
            }
            return Task.WhenAll(pages.Reverse().Select(Disappear));
        });

        public Task RemovePageAsync(PopupPage page, bool animate = true) => OnMainThread(() => Remove(page));

        Task Remove(PopupPage page)
        {
            lock (stack)
                if (!stack.Remove(page))
                    return Task.CompletedTask;
            return Disappear(page);
        }

        static Task OnMainThread(Func<Task> work)
        {
            if (!Device.IsInvokeRequired)
                return work();
            var done = new TaskCompletionSource<bool>();
            Device.BeginInvokeOnMainThread(async () =>
            {
                try { await work(); done.SetResult(true); }
                catch (Exception e) { done.SetException(e); }
            });
            return done.Task;
        }

        async Task Disappear(PopupPage page)
        {
            await page.DisappearAsync();
            lock (stack)
                if (!stack.Contains(page))
                    page.Parent = null;
        }
    }
}
