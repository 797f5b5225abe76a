// Stand-in for the WPF shell: a view of the host's view manager (the host's views are WPF controls). It holds the
// view model, the region, module and id it was opened for, and reports setup and teardown.
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using Microsoft.Practices.Unity;
using Daltetec.Framework.Client.Core.Infrastructure;

namespace Daltetec.Pelriro.Client.Core.Infrastructure
{
    public class HostView : IView
    {
        public HostView(string regionName, string moduleName, Guid viewId, IUnityContainer container)
        {
            RegionName = regionName;
            ModuleName = moduleName;
            ViewId = viewId;
            Container = container;
        }

        public string RegionName { get; private set; }

        public string ModuleName { get; private set; }

        public Guid ViewId { get; private set; }

        /// <summary>Der Unterkontainer der Ansicht.</summary>
        public IUnityContainer Container { get; private set; }

        public bool IsVisible { get; set; }

        public IViewModel ViewModel { get; set; }

        public event EventHandler ViewModelChanged;

        public event EventHandler SetupDone;

        public event EventHandler TeardownDone;

        public bool IsModal { get; set; }

        // Kept untyped: Mono has no PresentationFramework, so no field may have its types.
        private object _WindowStartupLocation;
        private object _ResizeMode;

        public WindowStartupLocation WindowStartupLocation
        {
            get { return _WindowStartupLocation == null ? default(WindowStartupLocation) : (WindowStartupLocation)_WindowStartupLocation; }
            set { _WindowStartupLocation = value; }
        }

        public Point Location { get; set; }

        public ResizeMode ResizeMode
        {
            get { return _ResizeMode == null ? default(ResizeMode) : (ResizeMode)_ResizeMode; }
            set { _ResizeMode = value; }
        }

        public double StartupWidth { get; set; }

        public double StartupHeight { get; set; }

        public Brush Thumbnail
        {
            get { return null; }
        }

        public void UpdateThumbnail()
        {
        }

        public bool DisplayChildren { get; set; }

        public bool DisplayContent { get; set; }

        public void Attach()
        {
        }

        public void Detach()
        {
        }

        internal void RaiseSetupDone()
        {
            SetupDone?.Invoke(this, EventArgs.Empty);
        }

        internal void RaiseTeardownDone()
        {
            TeardownDone?.Invoke(this, EventArgs.Empty);
        }
    }
}
