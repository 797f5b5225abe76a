namespace Daltetec.Framework.Shared.Core.SharedFunctions.ContainerExtensions
{
    /// <summary>
    /// Wo und wie eine Instanz registriert wird: im Container des ServiceLocators (ContainerControlled), in der Wurzel
    /// (Global) oder im Container, ohne dass er sie besitzt (External).
    /// </summary>
    public enum LifetimePolicy
    {
        ContainerControlled,
        Global,
        External
    }
}
