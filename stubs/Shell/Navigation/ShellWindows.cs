// Stand-in for the WPF shell's windows: the shell registers the company window ("RibbonWindow") that the navigation's
// region behaviour asks for, a new window each time. Without PresentationFramework (Mono) there is no window.
using System.Runtime.CompilerServices;
using System.Windows;
using Microsoft.Practices.Unity;

namespace Daltetec.Pelriro.Client.Core.Infrastructure
{
    public static class ShellWindows
    {
        public static void Register(IUnityContainer container)
        {
            if (ViewManager.HasWpf)
            {
                RegisterWindows(container);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void RegisterWindows(IUnityContainer container)
        {
            container.RegisterType<Window>("RibbonWindow");
        }
    }
}
