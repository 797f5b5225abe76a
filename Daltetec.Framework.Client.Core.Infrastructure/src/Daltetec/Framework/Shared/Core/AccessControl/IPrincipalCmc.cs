namespace Daltetec.Framework.Shared.Core.AccessControl
{
    /// <summary>
    /// Der angemeldete Benutzer. Sein Primärschlüssel (IPrimaryKeyInfo&lt;int&gt;, [0]) ist die Personen-Id.
    /// </summary>
    public interface IPrincipalCmc
    {
        IAccessControlPrincipal CurrentPrincipal { get; }
    }
}
