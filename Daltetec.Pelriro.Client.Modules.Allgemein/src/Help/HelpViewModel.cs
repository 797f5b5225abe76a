/*
 * The help part of the module: finds the help files that links ("help://file/topic") name.
 * A help file lies in the program folder.
 */
using System;
using System.IO;
using Daltetec.Framework.Client.Core.Infrastructure;
using Microsoft.Practices.ServiceLocation;

namespace Daltetec.Pelriro.Client.Modules.Allgemein.Help
{
    public class HelpViewModel : ViewModelBase
    {
        public HelpViewModel(IServiceLocator serviceLocator)
            : base(serviceLocator)
        {
        }

        /// <summary>
        /// Item1: ob die Hilfedatei vorhanden ist; Item2: ihr vollständiger Pfad.
        /// </summary>
        public Tuple<bool, string> CheckHelpFileExists(string helpFileName)
        {
            if (string.IsNullOrWhiteSpace(helpFileName))
            {
                return Tuple.Create(false, (string)null);
            }

            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, helpFileName);
            return Tuple.Create(File.Exists(path), path);
        }
    }
}
