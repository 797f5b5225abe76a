/*
 * Pairs an INavigationCmc with a release callback that Dispose runs at most once.
 */
using System;
using Daltetec.Framework.Client.Core.Infrastructure.ClientModelCachesInterfaces;

namespace Daltetec.Pelriro.Client.Core.GlobalCmcs
{
    /// <summary>
    /// Hält das Mandantenfenster eines NavigationCmc offen, bis der Token freigegeben wird.
    /// </summary>
    public class NavigationCmcToken : IDisposable
    {
        private Action<NavigationCmcToken> _OnDispose;

        public NavigationCmcToken(INavigationCmc navigationCmc, Action<NavigationCmcToken> onDispose)
        {
            NavigationCmc = navigationCmc;
            _OnDispose = onDispose;
        }

        public INavigationCmc NavigationCmc { get; private set; }

        public void Dispose()
        {
            // The callback is cleared before it is invoked, so a second Dispose, including one
            // made from inside the callback, does nothing; a null callback makes Dispose a no-op.
            Action<NavigationCmcToken> onDispose = _OnDispose;
            _OnDispose = null;
            if (onDispose != null)
            {
                onDispose(this);
            }
        }
    }
}
