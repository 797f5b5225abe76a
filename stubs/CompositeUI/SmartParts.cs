// Stand-in for CAB's smart part contracts (Microsoft.Practices.CompositeUI.SmartParts): the info a
// smart part is shown with, and the workspace that shows it.
using System;

namespace Microsoft.Practices.CompositeUI.SmartParts
{
    public interface ISmartPartInfo
    {
        string Title { get; set; }

        string Description { get; set; }
    }

    public class SmartPartInfo : ISmartPartInfo
    {
        public SmartPartInfo()
        {
        }

        public SmartPartInfo(string title, string description)
        {
            Title = title;
            Description = description;
        }

        public string Title { get; set; }

        public string Description { get; set; }
    }

    public interface IWorkspace
    {
        object ActiveSmartPart { get; }

        void Show(object smartPart);

        void Show(object smartPart, ISmartPartInfo smartPartInfo);

        void Activate(object smartPart);
    }
}
