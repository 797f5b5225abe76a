/*
 * What the clipboard manager holds: the item, the company it came from and whether it was cut or
 * copied.
 */
using Daltetec.Framework.Shared.Core.BusinessEntities.Navigation;

namespace Daltetec.Framework.Client.Core.Infrastructure
{
    public class ClipboardInformation<T>
    {
        public ClipboardInformation(T item, ICompany company, ClipboardAction action)
        {
            Item = item;
            Company = company;
            Action = action;
        }

        public T Item { get; private set; }

        public ICompany Company { get; private set; }

        public ClipboardAction Action { get; private set; }
    }
}
