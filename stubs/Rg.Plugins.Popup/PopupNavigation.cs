// Stand-in for Rg.Plugins.Popup (not served here): PopupNavigation.Instance, the stack of open popups.
// Pushing a popup parents it to the application's main page and sends its appearing; removing it sends
// its disappearing. The stack itself changes at once, as in the real library.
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
        static readonly IPopupNavigation instance = new PopupNavigationImpl();

        public static IPopupNavigation Instance
        {
            get { return instance; }
        }
    }

    internal class PopupNavigationImpl : IPopupNavigation
    {
        readonly object locker = new object();
        readonly List<PopupPage> popupStack = new List<PopupPage>();
        readonly HashSet<PopupPage> closing = new HashSet<PopupPage>();

        public IReadOnlyList<PopupPage> PopupStack
        {
            get { lock (locker) { return popupStack.ToList(); } }
        }

        public Task PushAsync(PopupPage page, bool animate = true)
        {
            if (page == null)
                throw new ArgumentNullException(nameof(page));
            lock (locker)
            {
                if (popupStack.Contains(page))
                    throw new InvalidOperationException("The page has been pushed already. Pop or remove the page before to push it again");
                popupStack.Add(page);
            }
            return OnMainThread(() =>
            {
                page.Parent = Application.Current?.MainPage;
                page.SendAppearing();
            });
        }

        public Task PopAsync(bool animate = true)
        {
            PopupPage last;
            lock (locker)
            {
                if (popupStack.Count == 0)
                    throw new IndexOutOfRangeException("No Page in PopupStack");
                last = popupStack[popupStack.Count - 1];
            }
            return RemovePageAsync(last, animate);
        }

        public Task PopAllAsync(bool animate = true)
        {
            List<PopupPage> pages;
            lock (locker)
            {
                if (popupStack.Count == 0)
                    throw new IndexOutOfRangeException("No Page in PopupStack");
                pages = popupStack.ToList();
            }
            pages.Reverse();
            return Task.WhenAll(pages.Select(p => RemovePageAsync(p, animate)));
        }

        public async Task RemovePageAsync(PopupPage page, bool animate = true)
        {
            if (page == null)
                throw new ArgumentNullException(nameof(page));
            lock (locker)
            {
                if (!popupStack.Contains(page))
                    throw new InvalidOperationException("The page has not been pushed yet or has been removed already");
                // A page being closed stays on the stack until it has closed, as during the real closing
                // animation; closing it again meanwhile does nothing.
                if (!closing.Add(page))
                    return;
            }
            await Task.Yield();
            lock (locker)
            {
                popupStack.Remove(page);
                closing.Remove(page);
            }
            await OnMainThread(() =>
            {
                page.SendDisappearing();
                page.Parent = null;
            });
        }

        // Runs the page work on the UI thread, as the real library does through Device.BeginInvokeOnMainThread
        // when called from another thread.
        static Task OnMainThread(Action action)
        {
            bool invokeRequired = false;
            try { invokeRequired = Device.IsInvokeRequired; }
            catch (InvalidOperationException) { } // no platform started: run here
            if (!invokeRequired)
            {
                action();
                return Task.CompletedTask;
            }
            var done = new TaskCompletionSource<bool>();
            Device.BeginInvokeOnMainThread(() =>
            {
                try { action(); done.SetResult(true); }
                catch (Exception e) { done.SetException(e); }
            });
            return done.Task;
        }
    }
}
