// Stand-in for the WPF shell: ViewBase2, the base class of the host's WPF views (a UserControl that is an IView
// and has its view model as DataContext).
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Daltetec.Framework.Client.Core.Infrastructure
{
    /// <summary>
    /// Keeps the view model as DataContext and raises ViewModelChanged on each set; Attach and
    /// Detach only raise SetupDone and TeardownDone; other properties just store values.
    /// </summary>
    public class ViewBase2 : UserControl, IView
    {
        public IViewModel ViewModel
        {
            get { return DataContext as IViewModel; }
            set
            {
                DataContext = value;
                ViewModelChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public event EventHandler ViewModelChanged;

        public event EventHandler SetupDone;

        public event EventHandler TeardownDone;

        public bool IsModal { get; set; }

        public WindowStartupLocation WindowStartupLocation { get; set; }

        public Point Location { get; set; }

        public ResizeMode ResizeMode { get; set; }

        public double StartupWidth { get; set; }

        public double StartupHeight { get; set; }

        public Brush Thumbnail { get; private set; }

        public void UpdateThumbnail()
        {
            Thumbnail = new VisualBrush(this);
        }

        public bool DisplayChildren { get; set; }

        public bool DisplayContent { get; set; }

        public void Attach()
        {
            SetupDone?.Invoke(this, EventArgs.Empty);
        }

        public void Detach()
        {
            TeardownDone?.Invoke(this, EventArgs.Empty);
        }
    }
}
