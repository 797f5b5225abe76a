using System;

namespace Daltetec.Pelriro.Client.Core.GlobalCmcs
{
    /// <summary>
    /// Wie ICompaniesCmc ein Mandantenfenster sucht: nur unter den offenen Fenstern oder auch beim Server.
    /// </summary>
    [Flags]
    public enum SearchBehavior
    {
        None = 0,
        LocalSearchOnly = 1,
        ReadFromCuppasOnly = 2,
        CreateNew = 4,
        ExistingOnly = LocalSearchOnly
    }
}
