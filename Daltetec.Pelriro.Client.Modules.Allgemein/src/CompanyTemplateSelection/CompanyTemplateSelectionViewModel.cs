namespace Daltetec.Pelriro.Client.Modules.Allgemein.CompanyTemplateSelection
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Threading.Tasks;
    using Microsoft.Practices.ServiceLocation;
    using Daltetec.Framework.Client.Core.Infrastructure;
    using Daltetec.Framework.Client.Core.Infrastructure.ClientModelCachesInterfaces;
    using Daltetec.Framework.Shared.Core;
    using Daltetec.Framework.Shared.Core.BusinessEntities;
    using Daltetec.Framework.Shared.Core.BusinessEntities.Navigation;
    using Daltetec.Framework.Shared.Core.SharedFunctions;
    using Daltetec.Pelriro.Client.Core.GlobalCmcs;
    using Daltetec.Pelriro.Client.Core.Infrastructure.CompanyTemplateSelection;

    /// <summary>
    /// Provides a view model for the CompanyTemplateSelection view.
    /// </summary>
    public class CompanyTemplateSelectionViewModel :
        ViewModelBase,
        ICompanyTemplateSelectionViewModel,
        ISetupTeardown,
        IDisposable
    {
        private ObservableCollection<CompanyTemplateViewModel> _CompanyTemplates;
        private ICompanyTemplateViewModel _SelectedCompanyTemplate;
        private bool _CloseOnDoubleClick;
        private bool _IsSetupTeardownDisposed;
        private ITaskQueue _TaskQueue;

        #region ICompanyTemplateSelectionViewModel Properties

        public ObservableCollection<CompanyTemplateViewModel> CompanyTemplates
        {
            get => _CompanyTemplates;
            set
            {
                if (_CompanyTemplates != value)
                {
                    _CompanyTemplates = value;
                    RaisePropertyChanged(() => CompanyTemplates);
                }
            }
        }

        public ICompanyTemplateViewModel SelectedCompanyTemplate
        {
            get => _SelectedCompanyTemplate;
            set
            {
                if (_SelectedCompanyTemplate != value)
                {
                    _SelectedCompanyTemplate = value;
                    RaisePropertyChanged(() => SelectedCompanyTemplate);
                }
            }
        }

        public bool CloseOnDoubleClick
        {
            get => _CloseOnDoubleClick;
            set
            {
                if (_CloseOnDoubleClick != value)
                {
                    _CloseOnDoubleClick = value;
                    RaisePropertyChanged(() => CloseOnDoubleClick);
                }
            }
        }
        #endregion

        #region ctor

        /// <summary>
        /// Creates the view model with the given service locator.
        /// </summary>
        public CompanyTemplateSelectionViewModel(IServiceLocator serviceLocator)
            : base(serviceLocator)
        {
        }

        #endregion

        #region ISetupTeardown Implementation

        public Task SetupAsync()
        {
            var pocolist = this.SetupParameter as IEnumerable<CompanyStructureNameTemplatePoco>;
            if(pocolist == null)
            {
                throw new ArgumentNullException();
            }

            return this.TaskQueue.AppendAsync(ct =>
            {
                this.CompanyTemplates = new ObservableCollection<CompanyTemplateViewModel>(
                    this.CreateViewModels(pocolist));
            });
        }

        public Task TeardownAsync()
        {
            return this.TaskQueue.CancelAsync();
        }

        public object SetupParameter { get; set; }

        protected ITaskQueue TaskQueue
        {
            get
            {
                if (!_IsSetupTeardownDisposed && _TaskQueue == null)
                {
                    _TaskQueue = new Daltetec.Framework.Shared.Core.TaskQueue();
                    _TaskQueue.Error += OnTaskQueueError;
                }

                return _TaskQueue;
            }
        }

        protected void DisposeTaskQueue(bool disposing)
        {
            if (disposing)
            {
                _IsSetupTeardownDisposed = true;
                if (_TaskQueue != null)
                {
                    _TaskQueue.Error -= OnTaskQueueError;
                    ((IDisposable)_TaskQueue).Dispose();
                    _TaskQueue = null;
                }
            }
        }

        protected virtual void OnTaskQueueError(object sender, ErrorEventArgs e)
        {
            var error = e.Error;
            var recommendation = ExceptionManager.RethrowRecommended(error, ExceptionPolicy.Technical);
            if (recommendation.Item1)
            {
                error = recommendation.Item2 ?? error;
                recommendation = ExceptionManager.RethrowRecommended(error, ExceptionPolicy.UserFacing);
                if (recommendation.Item1)
                {
                    error = recommendation.Item2 ?? error;
                    throw error;
                }
            }
        }

        #endregion

        /// <summary>
        /// Creates CompanyTemplateViewModels from incoming poco list.
        /// </summary>
        /// <param name="pocoList">A list of CompanyStructureNameTemplatePoco for which to create view model objects for.</param>
        /// <returns>A list containing CompanyTemplateViewModel objects from pocos.</returns>
        private IEnumerable<CompanyTemplateViewModel> CreateViewModels(IEnumerable<CompanyStructureNameTemplatePoco> pocoList)
        {
            foreach(var poco in pocoList)
            {
                var viewModel = new CompanyTemplateViewModel(ServiceLocator);

                viewModel.Initialize(poco);

                yield return viewModel;
            }
        }

        /// <summary>
        /// Create a new CompanyTemplate and adds it to the CompanyTemplates collection.
        /// </summary>
        /// <param name="currItem">CurrentCompanyTemplate.</param>
        /// <param name="companyName">CompanyName of the CompanyTemplate.</param>
        /// <param name="update">For decideing if a CompanyTemplate should be updated.</param>
        /// <returns>The created CompanyTemplate</returns>
        public ICompanyTemplateViewModel CreateAndAddCompanyTemplate(ICompanyTemplateViewModel currItem, string companyName, bool update)
        {
            var poco = this.ServiceLocator.GetInstance<ICompanyTemplateSelection>().GenerateCompanyList(currItem, companyName, 0, false);
            var newItem = ServiceLocator.GetInstance<CompanyTemplateViewModel>();
            newItem.Initialize(poco);

            if (update)
            {
                foreach (var item in CompanyTemplates)
                {
                    if (item.Id.Equals(currItem.Id))
                    {
                        item.Title = companyName;
                    }
                }
            }
            else
            {
                CompanyTemplates.Add(newItem);
                SelectedCompanyTemplate = newItem;
            }

            return newItem;
        }

        /// <summary>
        /// Remove instance by CompanyTemplateId.
        /// </summary>
        /// <param name="vm">CompanyTemplateViewModel that should be removed.</param>
        /// <param name="isDeletePermanently">Parameter to specify whether to use logically or physical delete.</param>
        public void RemoveCompanyTemplate(ICompanyTemplateViewModel vm, bool isDeletePermanently = false)
        {
            CompanyTemplateViewModel delItem = null;

            foreach (var item in CompanyTemplates)
            {
                if (item.Id.Equals(vm.Id))
                {
                    delItem = item;
                    item.IsDeleted = true;
                }
            }

            if (isDeletePermanently)
            {
                CompanyTemplates.Remove(delItem);
            }
        }

        /// <summary>
        /// Restore instance by CompanyTemplateId.
        /// </summary>
        /// <param name="vm">CompanyTemplateViewModel that should be restored.</param>
        public void RestoreCompanyTemplate(ICompanyTemplateViewModel vm)
        {
            foreach (var item in CompanyTemplates)
            {
                if (item.Id.Equals(vm.Id))
                {
                    item.IsDeleted = false;
                    SelectedCompanyTemplate = item;
                }
            }
        }

        /// <summary>
        /// Cancel company template in case of an update
        /// </summary>
        /// <param name="vm">CompanyTemplateViewModel that is currently in updating mode.</param>
        public void CancelCompanyTemplate(ICompanyTemplateViewModel vm)
        {
            CompanyTemplateViewModel removeItem = null;
            foreach (var item in CompanyTemplates)
            {
                if (item.Id.Equals(vm.Id))
                {
                    item.IsDeleted = false;
                    removeItem = item;
                }
            }

            CompanyTemplates.Remove(removeItem);
        }

        /// <summary>
        /// Returns the template with the given id via service locator.
        /// </summary>
        /// <param name="id">Guid Id of the original CompanyTemplate</param>
        /// <returns>returns a CompanyTemplate instance pulled from the service locator</returns>
        public ICompanyTemplateViewModel GetCompanyTemplate(Guid id)
        {
            var itemRet = ServiceLocator.GetInstance<CompanyTemplateViewModel>();
            foreach (var item in CompanyTemplates)
            {
                if (item.Id.Equals(id))
                {
                    itemRet = item;
                }
            }

            return itemRet;
        }

        /// <summary>
        /// Finds the company template matching the given predicate.
        /// </summary>
        /// <param name="predicate">Func that has been used to predicate the clicked CompanyTemplate</param>
        /// <returns>returns a single CompanyTemplate with the result of the given predicate</returns>
        public ICompanyTemplateViewModel Find(Func<ICompanyTemplateViewModel, bool> predicate)
        {
            return CompanyTemplates.SingleOrDefault(predicate);
        }        

        #region IDisposable Implementation

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            this.DisposeTaskQueue(disposing);
        }
    
        #endregion
    }
}
