/*
 * Shows a help topic chosen by help file name and topic name.
 */
using System.Windows;
using Daltetec.Framework.Client.Core.Infrastructure;
using Microsoft.Practices.Composite.Modularity;
using Microsoft.Practices.Composite.Regions;
using Microsoft.Practices.Unity;
using Microsoft.Practices.ServiceLocation;

namespace Daltetec.Framework.Client.Core.Infrastructure
{
    public interface IHelpProvider
    {
        void ShowHelp(string helpFileName, string topicName);
    }
}
