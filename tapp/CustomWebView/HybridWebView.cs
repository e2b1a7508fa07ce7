/*
 * A Forms WebView that carries the page address as a bindable string and holds one callback for
 * data coming from the page.
 */
using System;
using Xamarin.Forms;

namespace tapp.CustomWebView
{
    public class HybridWebView : WebView
    {
        Action<string> _Action;

        public static readonly BindableProperty UriProperty = BindableProperty.Create(
            propertyName: nameof(Uri),
            returnType: typeof(string),
            declaringType: typeof(HybridWebView),
            defaultValue: default(string));

        public string Uri
        {
            get { return (string)GetValue(UriProperty); }
            set { SetValue(UriProperty, value); }
        }

        /// <summary>
        /// Replaces any callback registered before, so only the last caller receives page data.
        /// </summary>
        public void RegisterAction(Action<string> callback)
        {
            _Action = callback;
        }

        public void InvokeAction(string data)
        {
            // With no callback registered, the data is dropped silently.
            _Action?.Invoke(data);
        }
    }
}
