/*
 * Wraps one KommunikationsmittelPoco for display. The constructor keeps the poco, takes its type
 * code as a KommunikationsTypen value and uses its Bezeichnung as the title.
 */
using Daltetec.Framework.Client.Core.Infrastructure;
using Daltetec.Pelriro.Shared.Core.Allgemein;
using Daltetec.Pelriro.Shared.Core.Allgemein.BasisStammdaten;
using Microsoft.Practices.ServiceLocation;
using System.ComponentModel;

namespace Daltetec.Pelriro.Client.Modules.Allgemein.Kommunikation
{
    public class KommunikationsmittelViewModel : TitledViewModelBase
    {
        #region Fields

        private KommunikationsTypen _KommunikationsTyp;

        #endregion

        #region Properties

        [Browsable(false)]
        internal KommunikationsmittelPoco Poco
        {
            get; private set;
        }

        [Browsable(false)]
        public KommunikationsTypen KommunikationsTyp
        {
            get
            {
                return _KommunikationsTyp;
            }
            set
            {
                if (_KommunikationsTyp != value)
                {
                    _KommunikationsTyp = value;
                    RaisePropertyChanged(() => KommunikationsTyp);
                }
            }
        }

        #endregion  

        #region Constructors

        public KommunikationsmittelViewModel(IServiceLocator serviceLocator, KommunikationsmittelPoco kommunikationsmittelPoco)
            : base(serviceLocator)
        {
            Poco = kommunikationsmittelPoco;
            // The numeric Kom_Mitt_Typ is cast straight to the enum, and C# does no range check,
            // so a code without a matching member is kept as that raw value. The setter raises
            // PropertyChanged here only when the value differs from the enum's default.
            KommunikationsTyp = (KommunikationsTypen) Poco.Kom_Mitt_Typ;
            Title = kommunikationsmittelPoco.Kom_Mitt_Bezeichnung;
        }

        #endregion
    }
}
