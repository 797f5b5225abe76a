// Stand-in for the WPF shell's help service (IHelpProvider of the host program). There is no help viewer:
// the help file and topic asked for are recorded.
using System;
using System.Collections.Generic;
using Daltetec.Framework.Client.Core.Infrastructure;

namespace Shell
{
    public class HelpProvider : IHelpProvider
    {
        public HelpProvider()
        {
            Shown = new List<Tuple<string, string>>();
        }

        /// <summary>Die angeforderten Hilfethemen (Hilfedatei, Thema).</summary>
        public List<Tuple<string, string>> Shown { get; private set; }

        public void ShowHelp(string helpFileName, string topicName)
        {
            Shown.Add(Tuple.Create(helpFileName, topicName));
        }
    }
}
