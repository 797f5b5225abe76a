using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Practices.ServiceLocation;
using Daltetec.Framework.Client.Core.Infrastructure;
using Daltetec.Framework.Shared.Core.BusinessEntities;
using Daltetec.Framework.Shared.Core.BusinessEntities.Navigation;

namespace Daltetec.Pelriro.Client.Modules.Navigation
{
    /// <summary>
    /// Dialog "AddRegister" des AddRegisterCommand: nimmt den Namen eines neuen Registers im Register des SetupParameters
    /// (true, Register, Mandantenart) auf. Der Name darf nicht leer sein und nicht schon einem Register daneben gehören;
    /// nach OK liefert SelectedObject das neue Register mit der Vorlage und dem Jahr des übergeordneten.
    /// </summary>
    public class AddRegisterViewModel : TitledViewModelBase, ISetupTeardown, ISelectedObject
    {
        private DocumentPoco _Register;
        private string _Name;

        public AddRegisterViewModel(IServiceLocator serviceLocator)
            : base(serviceLocator)
        {
        }

        public string Name
        {
            get { return _Name; }
            set
            {
                if (_Name != value)
                {
                    _Name = value;
                    RaisePropertyChanged(() => Name);
                }
            }
        }

        #region ISelectedObject

        /// <summary>
        /// Das anzulegende Register (List&lt;DocumentPoco&gt;) oder null, solange der Name nicht gültig ist.
        /// </summary>
        public object SelectedObject
        {
            get
            {
                if (!IsNameValid())
                {
                    return null;
                }

                return new List<DocumentPoco>
                {
                    new DocumentPoco
                    {
                        DocumentName = Name.Trim(),
                        CalendarYear = _Register.CalendarYear,
                        FolderStructureType = FolderStructureType.Register,
                        DocumentTemplate = _Register.DocumentTemplate
                    }
                };
            }
        }

        #endregion

        #region ISetupTeardown

        public object SetupParameter { get; set; }

        public Task SetupAsync()
        {
            _Register = ((Tuple<bool, DocumentPoco, CompanyType>)SetupParameter).Item2;
            return Task.FromResult(true);
        }

        public Task TeardownAsync()
        {
            return Task.FromResult(true);
        }

        #endregion

        protected override bool InternalCanSave(object parameter)
        {
            return IsNameValid();
        }

        private bool IsNameValid()
        {
            return _Register != null && !string.IsNullOrWhiteSpace(Name) &&
                   !_Register.Children.Any(c => c.FolderStructureType == FolderStructureType.Register &&
                                                string.Equals(c.DocumentName, Name.Trim(), StringComparison.CurrentCultureIgnoreCase));
        }
    }
}
