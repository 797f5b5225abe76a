using System;
using System.Windows;
using Daltetec.Framework.Shared.Core.SharedFunctions;

namespace Daltetec.Framework.Client.Core.Infrastructure
{
    /// <summary>
    /// IWindow über ein WPF-Fenster.
    /// </summary>
    public class WindowWrapper : IWindow
    {
        private readonly Window _Window;

        public WindowWrapper(Window window)
        {
            _Window = window;
        }

        public event EventHandler SourceInitialized
        {
            add { _Window.SourceInitialized += value; }
            remove { _Window.SourceInitialized -= value; }
        }

        public event EventHandler ContentRendered
        {
            add { _Window.ContentRendered += value; }
            remove { _Window.ContentRendered -= value; }
        }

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
