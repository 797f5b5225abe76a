/*
 * Declares a view model that shows the document properties of another view model, which can be
 * set.
 */
namespace Daltetec.Framework.Client.Core.Infrastructure.DocumentProperties
{
    public interface IDokumenteigenschaftenViewModel : IViewModel
    {
        ISupportDocumentProperties ViewModel { get; set; }
    }
}
