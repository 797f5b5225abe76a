/*
 * Event arguments for the recent-items events. Each carries the one company or document entry that
 * was added, updated or removed, fixed at construction.
 */
using System;

namespace Daltetec.Pelriro.Client.Core.GlobalCmcs
{
    public class RecentCompanyEventArgs : EventArgs
    {
        public RecentCompanyEventArgs(RecentCompanySettingsPoco poco)
        {
            Poco = poco;
        }

        public RecentCompanySettingsPoco Poco { get; private set; }
    }

    public class RecentDocumentEventArgs : EventArgs
    {
        public RecentDocumentEventArgs(RecentDocumentSettingsPoco poco)
        {
            Poco = poco;
        }

        public RecentDocumentSettingsPoco Poco { get; private set; }
    }
}
