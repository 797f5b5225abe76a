using System.Collections.Generic;

namespace Daltetec.Pelriro.Shared.Core.Allgemein.ExternalApplications
{
    /// <summary>
    /// Die externen Programme des angemeldeten Benutzers.
    /// </summary>
    public interface IExternalApplicationsCmc
    {
        IEnumerable<IExternalApplication> GetAllExternalApplications();

        /// <summary>Speichert das Programm (ein neues erhält dabei seinen ProgKey).</summary>
        void WriteExternalApplication(IExternalApplication externalApplication);
    }
}
