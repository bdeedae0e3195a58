/*
 * Extends WebView with public event fields that outside code can handle. SetSource,
 * StopViewLoading and MakeSnapShot only raise SourceChanging, StopLoadingRequest and
 * SnapShotRequested, so nothing happens unless a handler is attached. CustomNavigating and
 * CustomNavigated are only declared here.
 */
using System;

using Xamarin.Forms;

namespace MiriVan.Controls
{
    public class CustomWebView : WebView
    {
        #region Events

        public EventHandler<string> CustomNavigating;
        public EventHandler<string> CustomNavigated;
        public EventHandler<string> SourceChanging;
        public EventHandler StopLoadingRequest;
        public EventHandler SnapShotRequested;

        #endregion

        #region Public Methods

        public void SetSource(string url)
        {
            SourceChanging?.Invoke(this, url);
        }

        public void StopViewLoading()
        {
            StopLoadingRequest?.Invoke(this, null);
        }

        public void MakeSnapShot()
        {
            SnapShotRequested?.Invoke(this, null);
        }

        #endregion
    }
}
