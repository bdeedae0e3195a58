// Stand-in for Rg.Plugins.Popup (not served here): Popup.SendBackPressed, what the phone's back key goes
// through first, so that back closes the top popup before it reaches the page.
using System;
using System.Linq;
using Rg.Plugins.Popup.Services;

namespace Rg.Plugins.Popup
{
    public static class Popup
    {
        /// <summary>
        /// Gives the back key to the top popup. It returns true when a popup took it (the popup's
        /// OnBackButtonPressed said so, or the popup was closed); otherwise it runs backPressedHandler and
        /// returns false.
        /// </summary>
        public static bool SendBackPressed(Action backPressedHandler = null)
        {
            var top = PopupNavigation.Instance.PopupStack.LastOrDefault();
            if (top != null)
            {
                if (!top.SendBackButtonPressed())
                    PopupNavigation.Instance.RemovePageAsync(top);
                return true;
            }
            backPressedHandler?.Invoke();
            return false;
        }
    }
}
