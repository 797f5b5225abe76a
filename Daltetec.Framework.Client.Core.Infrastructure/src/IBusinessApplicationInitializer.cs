/*
 * Initializes a document from a calendar year and an untyped payload, and copies one document into
 * a new one, reporting the outcome as a bool.
 */
using Daltetec.Framework.Client.Core.Infrastructure.ClientModelCachesInterfaces;
using Daltetec.Framework.Shared.Core.BusinessEntities.Navigation;

namespace Daltetec.Framework.Client.Core.Infrastructure
{
    public interface IBusinessApplicationInitializer
    {
        void Initialize(IDocument document, int calendarYear, object payload);

        bool Copy(IDocument sourceDocument, IDocument newDocument);
    }
}
