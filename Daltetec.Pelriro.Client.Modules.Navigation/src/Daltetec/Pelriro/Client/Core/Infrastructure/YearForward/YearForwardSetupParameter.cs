/*
 * Plain settable values that preset the year-forward dialog: what the forward carries, the default
 * source and target years, and two flags. The class holds no logic.
 */
using Daltetec.Pelriro.Shared.Core.Allgemein;

namespace Daltetec.Pelriro.Client.Core.Infrastructure.YearForward
{
    /// <summary>
    /// Vorbelegung des Dialogs für den Jahresvortrag.
    /// </summary>
    public class YearForwardSetupParameter
    {
        public YearForwardType ForwardType { get; set; }

        public int DefaultSourceYear { get; set; }

        public int DefaultTargetYear { get; set; }

        public bool ExterneDokumenteVortragen { get; set; }

        public bool SchriftverkehrDokumenteVortragen { get; set; }
    }
}
