/*
 * Declares an internal class whose only member is an empty public constructor; it defines no
 * extension methods.
 */
using System.ServiceModel.Syndication;
using Daltetec.Framework.Client.Core.UIControls;
using System.Windows;
using Microsoft.Practices.ServiceLocation;
using Daltetec.Pelriro.Client.Modules.Allgemein.Help;

namespace Daltetec.Pelriro.Client.Modules.Allgemein.ProductInfo.Helpers
{
    class ExtensionMethods
    {
        #region Constructor

        public ExtensionMethods()
        {
        }
        #endregion

    }
}
