// Stand-in for the WPF shell: the service that restores window positions under a tracking id. Without real
// windows it only records which window carries which id.
using System.Collections.Generic;
using Daltetec.Framework.Shared.Core.SharedFunctions;

namespace Daltetec.Framework.Client.Core.Infrastructure
{
    public class WindowPositionService
    {
        private readonly Dictionary<string, IWindow> _Windows = new Dictionary<string, IWindow>();

        public IDictionary<string, IWindow> TrackedWindows
        {
            get { return _Windows; }
        }

        public void AssignTrackingId(IWindow window, string trackingId)
        {
            _Windows[trackingId] = window;
        }
    }
}
