/*
 * A view together with the name it is registered under in a region.
 */
namespace Daltetec.Framework.Client.Core.Infrastructure
{
    public class ViewWithName
    {
        public ViewWithName(object view, string name)
        {
            View = view;
            Name = name;
        }

        public object View { get; private set; }

        public string Name { get; private set; }
    }
}
