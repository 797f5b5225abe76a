/*
 * Extends document initialization with DocumentPoco operations. It builds CreateDocumentParameters
 * from file paths under a parent register, with an overload adding a copyFiles flag. It also
 * informs a document of a year forward using the old id and year, and runs an archive search.
 */
using System.Collections.Generic;
using Daltetec.Framework.Client.Core.Infrastructure.ClientModelCachesInterfaces;
using Daltetec.Framework.Shared.Core.BusinessEntities.Navigation;

namespace Daltetec.Framework.Client.Core.Infrastructure
{
    public interface ILegacyBusinessApplicationInitializer : IBusinessApplicationInitializer
    {
        IEnumerable<CreateDocumentParameters> GetDocumentParametersForCorrespondance(IEnumerable<string> files, DocumentPoco parentRegister);

        IEnumerable<CreateDocumentParameters> GetDocumentParametersForCorrespondance(IEnumerable<string> files, DocumentPoco parentRegister, bool copyFiles);

        void InformDocumentOfYearForward(DocumentPoco documentPoco, int oldDocumentId, int oldYear);
        void DoArchivRecherche(IBusinessApplicationViewModel docuwareInstance, DocumentPoco recherchePoco);

        /// <summary>
        /// Action and properties are plain strings, and so is the result, so caller and implementer
        /// must agree on their format.
        /// </summary>
        string DoCustomAction(IBusinessApplicationViewModel documentInstance, string action, string properties);
    }
}
