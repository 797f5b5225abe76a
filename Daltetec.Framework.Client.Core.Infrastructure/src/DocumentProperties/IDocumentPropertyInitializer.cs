/*
 * Declares a hook that sets a custom value on one document property view model.
 */
namespace Daltetec.Framework.Client.Core.Infrastructure.DocumentProperties
{
    public interface IDocumentPropertyInitializer
    {
        void InitalizeCustomValue(IDocumentPropertyViewModel documentProperty);
    }
}
