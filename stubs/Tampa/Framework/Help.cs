// Stand-in for the host's help (Tampa.Framework.Library HelpContext, ISupportsHelp): there is no
// help viewer here, so showing help records the topic that was asked for (HelpService.Requests and
// the file Hilfe.log in the data folder).
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Basis.Tools;

namespace Tampa.Framework.Library
{
    public class HelpContext
    {
        public HelpNavigator Command { get; set; }

        public string Url { get; set; }

        public string Parameter { get; set; }

        public Control ParentControl { get; set; }
    }

    /// <summary>What the user asked help for: the control that had the focus.</summary>
    public class HelpInformation
    {
        public Control ActiveControl { get; set; }
    }

    /// <summary>A view that supplies its own help topic.</summary>
    public interface ISupportsHelp
    {
        HelpContext GetHelpContext(HelpInformation helpInformation, HelpContext defaultContext);
    }

    public static class HelpService
    {
        private static readonly List<HelpContext> _Requests = new List<HelpContext>();

        /// <summary>Every help context shown so far, oldest first.</summary>
        public static IList<HelpContext> Requests
        {
            get { return _Requests; }
        }

        public static void ShowHelp(HelpContext context)
        {
            if (context == null)
            {
                return;
            }
            _Requests.Add(context);
            string folder = new TampaSettings().DataPath();
            Directory.CreateDirectory(folder);
            File.AppendAllText(Path.Combine(folder, "Hilfe.log"),
                string.Format("{0:s}\t{1}\t{2}\t{3}{4}", DateTime.Now, context.Url, context.Command, context.Parameter, Environment.NewLine));
        }
    }
}
