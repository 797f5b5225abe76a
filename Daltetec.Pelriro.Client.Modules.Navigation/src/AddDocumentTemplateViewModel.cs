using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Practices.ServiceLocation;
using Daltetec.Framework.Client.Core.Infrastructure;
using Daltetec.Framework.Client.Core.Infrastructure.ClientModelCachesInterfaces;
using Daltetec.Framework.Shared.Core.BusinessEntities;
using Daltetec.Framework.Shared.Core.BusinessEntities.Navigation;

namespace Daltetec.Pelriro.Client.Modules.Navigation
{
    /// <summary>
    /// Dialog "AddDocumentTemplate" des AddDocumentCommand: bietet die Vorlagen der Dokumente und Ordner an, die in der
    /// Ordnerstruktur des Mandanten vorkommen. Nach OK liefert SelectedObject den neuen Eintrag der gewählten Vorlage im
    /// Register, das der SetupParameter (true, Register, Mandantenart) nennt.
    /// </summary>
    public class AddDocumentTemplateViewModel : TitledViewModelBase, ISetupTeardown, ISelectedObject
    {
        private DocumentPoco _Register;
        private ObservableCollection<DocumentTemplateViewModel> _Templates;
        private DocumentTemplateViewModel _SelectedTemplate;

        public AddDocumentTemplateViewModel(IServiceLocator serviceLocator)
            : base(serviceLocator)
        {
        }

        public ObservableCollection<DocumentTemplateViewModel> Templates
        {
            get { return _Templates; }
            set
            {
                if (_Templates != value)
                {
                    _Templates = value;
                    RaisePropertyChanged(() => Templates);
                }
            }
        }

        public DocumentTemplateViewModel SelectedTemplate
        {
            get { return _SelectedTemplate; }
            set
            {
                if (_SelectedTemplate != value)
                {
                    _SelectedTemplate = value;
                    RaisePropertyChanged(() => SelectedTemplate);
                }
            }
        }

        #region ISelectedObject

        /// <summary>
        /// Die anzulegenden Einträge (List&lt;DocumentPoco&gt;) oder null, solange keine Vorlage gewählt ist.
        /// </summary>
        public object SelectedObject
        {
            get
            {
                if (SelectedTemplate == null)
                {
                    return null;
                }

                return new List<DocumentPoco>
                {
                    new DocumentPoco
                    {
                        DocumentName = SelectedTemplate.Title,
                        CalendarYear = _Register.CalendarYear,
                        FolderStructureType = SelectedTemplate.FolderStructureType,
                        DocumentTemplate = SelectedTemplate.Template,
                        Parent = _Register
                    }
                };
            }
        }

        #endregion

        #region ISetupTeardown

        public object SetupParameter { get; set; }

        /// <summary>
        /// Je Vorlage der erste Eintrag der Struktur, der sie verwendet, gibt die Art des neuen Eintrags vor.
        /// </summary>
        public Task SetupAsync()
        {
            _Register = ((Tuple<bool, DocumentPoco, CompanyType>)SetupParameter).Item2;
            var documents = ServiceLocator.GetInstance<INavigationCmc>().FindAllDocuments(d => d.DocumentTemplate != null &&
                d.FolderStructureType.EqualsAny(FolderStructureType.Document, FolderStructureType.DocumentWithSchedules, FolderStructureType.Folder));
            Templates = new ObservableCollection<DocumentTemplateViewModel>(documents
                .GroupBy(d => d.DocumentTemplate.Id)
                .Select(g => new DocumentTemplateViewModel(LocalizedResourceProvider, g.First().DocumentTemplate, g.First().FolderStructureType, g.First().DocumentTemplate.GetTitle(ServiceLocator)))
                .OrderBy(t => t.Title));
            return Task.FromResult(true);
        }

        public Task TeardownAsync()
        {
            return Task.FromResult(true);
        }

        #endregion

        protected override bool InternalCanSave(object parameter)
        {
            // OK ist erst mit einer gewählten Vorlage möglich.
            return SelectedTemplate != null;
        }
    }
}
