using System;
using Daltetec.Framework.Shared.Core.BusinessEntities.Navigation;

namespace Daltetec.Pelriro.Client.Core.GlobalCmcs
{
    /// <summary>
    /// Bereitet ein neues Mandantenfenster vor und setzt über den Rückruf den Mandanten. False bricht das Öffnen ab.
    /// </summary>
    public interface INavigationWindowInitializer
    {
        bool Run(Action<ICompany> setCurrentCompany);
    }
}
