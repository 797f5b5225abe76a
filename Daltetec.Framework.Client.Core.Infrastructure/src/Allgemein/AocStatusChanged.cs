/*
 * Declares a callback type that takes no arguments and returns nothing.
 */
namespace Daltetec.Framework.Client.Core.Infrastructure.Allgemein
{
    public delegate void AocStatusChanged();
}
