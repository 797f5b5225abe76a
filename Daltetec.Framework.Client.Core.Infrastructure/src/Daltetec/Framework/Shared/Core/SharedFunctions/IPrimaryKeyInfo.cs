namespace Daltetec.Framework.Shared.Core.SharedFunctions
{
    /// <summary>
    /// Zugriff auf die Werte des Primärschlüssels eines Objekts.
    /// </summary>
    public interface IPrimaryKeyInfo<T>
    {
        T this[int index] { get; }
    }
}
