/*
 * Common part of the external-application clients. A derived class supplies the current user and
 * how a call on IExternalApplicationsService is carried out, and this base builds the calls.
 * Reading wraps each returned poco in an ExternalApplication bound to that user; writing sends the
 * wrapped poco and stores the key the service returns on it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Practices.ServiceLocation;

namespace Daltetec.Pelriro.Shared.Core.Allgemein.ExternalApplications
{
    /// <summary>
    /// Liest und schreibt die externen Programme über den Dienst IExternalApplicationsService; wie der
    /// Dienst erreicht wird und wer der Benutzer ist, legt die abgeleitete Klasse fest.
    /// </summary>
    public abstract class ExternalApplicationsCmcBase : IExternalApplicationsCmc
    {
        protected ExternalApplicationsCmcBase(IServiceLocator serviceLocator)
        {
            ServiceLocator = serviceLocator;
        }

        protected IServiceLocator ServiceLocator { get; private set; }

        protected abstract int CurrentUser { get; }

        protected abstract TResult ProcessServiceFunc<TResult>(Func<IExternalApplicationsService, TResult> func);

        public virtual IEnumerable<IExternalApplication> GetAllExternalApplications()
        {
            // Read once so that the service call and every wrapper use the same user number.
            int user = CurrentUser;
            // ToList builds the wrappers now, so repeated enumeration returns the same objects
            // instead of new ones.
            return ProcessServiceFunc(service => service.GetAllExternalApplications(user))
                .Select(poco => (IExternalApplication)new ExternalApplication(poco, user))
                .ToList();
        }

        public virtual void WriteExternalApplication(IExternalApplication externalApplication)
        {
            // Only ExternalApplication instances can be written; any other IExternalApplication
            // fails this cast.
            var application = (ExternalApplication)externalApplication;
            application.Poco.ProgKey = ProcessServiceFunc(service => service.WriteExternalApplication(application.Poco));
        }
    }
}
