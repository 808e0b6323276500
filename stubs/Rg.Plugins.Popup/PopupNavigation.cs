// Replacement of Rg.Plugins.Popup's PopupNavigation (the plugin is not served here): a stack of popup
// pages shown over the app. Push sends the page Appearing, remove sends it Disappearing; removing a
// page that is not on the stack is ignored.
using System.Collections.Generic;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Pages;

namespace Rg.Plugins.Popup.Services
{
    public interface IPopupNavigation
    {
        IReadOnlyList<PopupPage> PopupStack { get; }
        Task PushAsync(PopupPage page, bool animate = true);
        Task RemovePageAsync(PopupPage page, bool animate = true);
    }

    public static class PopupNavigation
    {
        public static IPopupNavigation Instance { get; } = new PopupStackNavigation();

        public static Task RemovePageAsync(PopupPage page, bool animate = true)
        {
            return Instance.RemovePageAsync(page, animate);
        }

        class PopupStackNavigation : IPopupNavigation
        {
            readonly List<PopupPage> stack = new List<PopupPage>();

            public IReadOnlyList<PopupPage> PopupStack => stack.ToArray();

            public Task PushAsync(PopupPage page, bool animate = true)
            {
                stack.Add(page);
                page.Parent = Xamarin.Forms.Application.Current;
                page.IsPlatformEnabled = true;
                page.SendAppearing();
                return Task.CompletedTask;
            }

            public Task RemovePageAsync(PopupPage page, bool animate = true)
            {
                if (stack.Remove(page))
                {
                    page.SendDisappearing();
                }
                return Task.CompletedTask;
            }
        }
    }
}
