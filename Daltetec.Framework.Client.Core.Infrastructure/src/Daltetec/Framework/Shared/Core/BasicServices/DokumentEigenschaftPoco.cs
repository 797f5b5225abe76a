using System;

namespace Daltetec.Framework.Shared.Core.BasicServices
{
    /// <summary>
    /// Der gespeicherte Wert einer Dokumenteigenschaft.
    /// </summary>
    [Serializable]
    public class DokumentEigenschaftPoco
    {
        public string Schluessel { get; set; }

        public string Wert { get; set; }
    }
}
