/*
 * Waits for the current company's folder structure to load, then opens the document with the given
 * template key and disables the window registered as "LegacyShell". The constructor subscribes to
 * FolderStructureChangedEvent with a strong reference, which keeps the helper alive until a
 * matching event arrives. The handler then unsubscribes, so it runs at most once, and releases the
 * event, the subscription and the token.
 */
using Microsoft.Practices.ServiceLocation;
using Daltetec.Framework.Client.Core.Infrastructure;
using Daltetec.Framework.Client.Modules.Navigation;
using Daltetec.Framework.Shared.Core.BusinessEntities.Navigation;
using Daltetec.Pelriro.Client.Core.GlobalCmcs;
using System;
using System.Windows;

namespace Daltetec.Pelriro.Client.Modules.Navigation
{
    internal class StartStammblattHelper
    {
        private NavigationCmcToken _Token;
        private Microsoft.Practices.Composite.Events.SubscriptionToken _FolderStructureChangedEventToken;
        private int _DocumentTemplateKey;
        private FolderStructureChangedEvent _FolderStructureChangedEvent;

        public StartStammblattHelper(NavigationCmcToken token, int documentTemplateKey)
        {
            _Token = token;
            _DocumentTemplateKey = documentTemplateKey;
            _FolderStructureChangedEvent = _Token.NavigationCmc.ServiceLocator.GetInstance<FolderStructureChangedEvent>();
            _FolderStructureChangedEventToken = _FolderStructureChangedEvent.Subscribe(StartStammblatt, true);
        }

        private void StartStammblatt(ICompany company)
        {
            // Events raised for any other company are ignored, and the subscription stays in
            // place.
            if (!_Token.NavigationCmc.CurrentCompany.Equals(company))
            {
                return;
            }

            // Unsubscribing first keeps a later folder event from starting the document a second
            // time.
            _FolderStructureChangedEvent.Unsubscribe(_FolderStructureChangedEventToken);

            _Token.NavigationCmc.ServiceLocator.InvokeOnUi(() =>
            {
                _Token.NavigationCmc.StartDocument(d => 
                d.DocumentTemplate.ApplicationId == 10.ToGuid() && 
                d.DocumentTemplate.DocumentTemplateKey == _DocumentTemplateKey);

                FrameworkElement fe = _Token.NavigationCmc.ServiceLocator.GetInstance<Window>("LegacyShell");
                fe.IsEnabled = false;
            });

            // Drops every reference and disposes the token; the helper is single-use.
            _FolderStructureChangedEvent = null;
            _FolderStructureChangedEventToken = null;
            _Token.Dispose();
            _Token = null;
        }
    }
}
