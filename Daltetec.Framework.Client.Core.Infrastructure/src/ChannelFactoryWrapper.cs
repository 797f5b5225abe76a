using Microsoft.Practices.ServiceLocation;
using Daltetec.Framework.Shared.Core.SharedFunctions;
using Daltetec.Framework.Shared.Core.BasicServices;
using System;
using System.ServiceModel;
using System.ServiceModel.Configuration;
using System.Diagnostics.CodeAnalysis;

namespace Daltetec.Framework.Client.Core.Infrastructure
{
  /// <summary>
  /// A unity interceptable channelfactory wrapper.
  /// </summary>
  [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "ChannelWrapper is expected to have high coupling.")]
  public class ChannelFactoryWrapper : ChannelFactoryWrapperBase
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="ChannelFactoryWrapper"/> class.
    /// </summary>
    /// <param name="serviceLocator">The Unity Service Locator.</param>
    public ChannelFactoryWrapper(IServiceLocator serviceLocator)
      : base(serviceLocator)
    {
    }

    /// <summary>
    /// This method creates a <see cref="ChannelWrapper"/>.
    /// </summary>
    /// <typeparam name="T">Type of the service contract.</typeparam>
    /// <param name="navigationContext">The navigationcontext.</param>
    /// <param name="dnsIdentity">The endpoints dnsIdentity element value.</param>
    /// <param name="isTransaction">A value indicating wether the session should be session full or not.</param>
    /// <returns>A <see cref="ChannelWrapper"/> client instance.</returns>
    protected override ChannelWrapper<T> CreateFrameworkBasicsChannel<T>(INavigationContext navigationContext, string dnsIdentity, bool isTransaction)
    {
      Guid typeGuid;
      typeGuid = new Guid(typeof(IFrameworkSvc).GUID.ToString());
      if (typeof(T).GUID.ToString() == typeGuid.ToString())
      {
        return new ChannelWrapper<T>(this, navigationContext, false, "FrameworkBasicsEndpoint", ServerAdress, dnsIdentity, isTransaction);
      }

      var serviceModelGroup = ConfigurationHelper.GetServiceModel(ConfigurationHelper.GetConfiguration());

      foreach (ChannelEndpointElement endpointElement in serviceModelGroup.Client.Endpoints)
      {
        if (endpointElement.Name == "FrameworkBasicsEndpoint")
        {
          System.ServiceModel.Channels.Binding binding = ConfigurationHelper.ResolveBinding(serviceModelGroup, endpointElement);
          string moduleUrl = _RemoteModuleLoader.LoadModule(typeof(T).FullName, navigationContext);
          Uri address = new Uri(new Uri(ServerAdress.GetLeftPart(UriPartial.Authority)), moduleUrl);
          ChannelWrapper<T> result = new ChannelWrapper<T>(this, navigationContext, true, binding, address, dnsIdentity, isTransaction);
          ConfigurationHelper.ApplyBehavior(serviceModelGroup, result.Client.Endpoint, endpointElement);
          return result;
        }
      }

      throw new InvalidOperationException("No matching Endpoint found.");
    }

    internal void ResetModuleLoader()
    {
      _RemoteModuleLoader.Reset();
    }
  }
}
