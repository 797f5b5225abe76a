/*
 * Typed clipboard. Set stores any object with a company and a cut or copy action. Exists, Get and
 * Reset are queried by type T, and Get returns ClipboardInformation<T>.
 */
using Daltetec.Framework.Shared.Core.BusinessEntities.Navigation;

namespace Daltetec.Framework.Client.Core.Infrastructure
{
    public interface IClipboardManager
    {
        bool Exists<T>();

        ClipboardInformation<T> Get<T>();

        void Set(object obj, ICompany company, ClipboardAction action);

        bool Reset<T>();
    }
}
