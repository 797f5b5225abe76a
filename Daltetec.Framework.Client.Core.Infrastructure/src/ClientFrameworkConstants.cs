/*
 * String constants. As const values they are compiled into every referencing assembly, so changing
 * one means rebuilding callers.
 */
namespace Daltetec.Framework.Client.Core.Infrastructure
{
    public static class ClientFrameworkConstants
    {
        public const string Client = "Client";
        public const string Server = "Server";
        public const string Password = "password";
    }
}
