// Stand-in for the WPF shell's clipboard manager: holds one item per type with the company it was taken from.
using System;
using System.Collections.Generic;
using Daltetec.Framework.Shared.Core.BusinessEntities.Navigation;
using Daltetec.Framework.Client.Core.Infrastructure;

namespace Daltetec.Pelriro.Client.Core.Infrastructure
{
    public class ClipboardManager : IClipboardManager
    {
        private readonly List<Tuple<object, ICompany, ClipboardAction>> _Items = new List<Tuple<object, ICompany, ClipboardAction>>();

        public bool Exists<T>()
        {
            return Get<T>() != null;
        }

        public ClipboardInformation<T> Get<T>()
        {
            lock (_Items)
            {
                Tuple<object, ICompany, ClipboardAction> item = _Items.FindLast(i => i.Item1 is T);
                return item == null ? null : new ClipboardInformation<T>((T)item.Item1, item.Item2, item.Item3);
            }
        }

        public void Set(object obj, ICompany company, ClipboardAction action)
        {
            lock (_Items)
            {
                _Items.RemoveAll(i => i.Item1.GetType() == obj.GetType());
                _Items.Add(Tuple.Create(obj, company, action));
            }
        }

        public bool Reset<T>()
        {
            lock (_Items)
            {
                return _Items.RemoveAll(i => i.Item1 is T) > 0;
            }
        }
    }
}
