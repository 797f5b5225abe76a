/*
 * Adapts a WPF Window to IWindow, forwarding Content, Show and Close directly and re-raising
 * SourceInitialized and ContentRendered with the wrapper as sender.
 */
using System;
using System.Windows;
using Daltetec.Framework.Shared.Core.SharedFunctions;

namespace Daltetec.Framework.Client.Core.Infrastructure
{
    /// <summary>
    /// IWindow über ein WPF-Fenster; seine Ereignisse haben das IWindow als Sender.
    /// </summary>
    public class WindowWrapper : IWindow
    {
        private readonly Window _Window;

        public WindowWrapper(Window window)
        {
            _Window = window;
            // Handlers subscribe to the wrapper, not to the window; the null-conditional invoke
            // skips raising while nobody is subscribed.
            _Window.SourceInitialized += (s, e) => SourceInitialized?.Invoke(this, e);
            _Window.ContentRendered += (s, e) => ContentRendered?.Invoke(this, e);
        }

        public event EventHandler SourceInitialized;

        public event EventHandler ContentRendered;

        public object Content
        {
            get { return _Window.Content; }
            set { _Window.Content = value; }
        }

        public void Show()
        {
            _Window.Show();
        }

        public void Close()
        {
            _Window.Close();
        }
    }
}
