/*
 * Extends the navigation container so that loading a company first registers it with
 * GlobalExceptionManager.AddAkte, keyed by ToInteger of its first primary-key value plus its type
 * and name, and Close removes that key again using the company kept from the load.
 */
using System;
using Daltetec.Framework.Shared.Core.BusinessEntities.Navigation;
using Microsoft.Practices.ServiceLocation;
using System.Threading;
using Daltetec.Framework.Shared.Core.SharedFunctions;
using Daltetec.Pelriro.Sys.ExceptionHandling;

namespace Daltetec.Pelriro.Client.Modules.Navigation
{
  public class LegacyNavigationContainerViewModel : NavigationContainerViewModel
  {
    private ICompany _Company;

    public LegacyNavigationContainerViewModel( IServiceLocator serviceLocator )
      : base( serviceLocator )
    {
    }

    protected override void LoadNavigationAsync( CancellationToken token, ICompany company )
    {
      _Company = company;
      var aktenTyp = ( Daltetec.Pelriro.Sys.ExceptionHandling.Common.AktenTyp ) company.CompanyType;
      GlobalExceptionManager.Instance.AddAkte( ( ( IPrimaryKeyInfo<Guid> ) company )[ 0 ].ToInteger(), aktenTyp, company.Name );
      base.LoadNavigationAsync( token, company );
    }

    public override void Close()
    {
      base.Close();
      // Closing before any load leaves _Company null, so nothing is removed.
      if ( _Company != null )
      {
        GlobalExceptionManager.Instance.RemoveAkte( ( ( IPrimaryKeyInfo<Guid> ) _Company )[ 0 ].ToInteger() );
      }
    }
  }
}
