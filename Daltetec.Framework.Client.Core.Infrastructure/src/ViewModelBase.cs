/*
 * Base of all view models: holds the service locator, announces property changes, reports setup
 * and teardown through ISetupTeardownDone and offers the save commands of IViewModel.
 */
using System;
using System.Windows.Input;
using Microsoft.Practices.ServiceLocation;
using Daltetec.Framework.Shared.Core.SharedFunctions;

namespace Daltetec.Framework.Client.Core.Infrastructure
{
    public abstract class ViewModelBase : NotifyPropertyChangedBase, IViewModel, IDisposable
    {
        private ILocalizedResourceProvider _LocalizedResourceProvider;
        private ICommand _SaveCommand;
        private ICommand _CompositeSaveCommand;
        private ICommand _InternalSaveCommand;
        private IViewManager _ViewManager;
        private bool _IsSetupDone;
        private bool _IsTeardownDone;

        protected ViewModelBase(IServiceLocator serviceLocator)
        {
            ServiceLocator = serviceLocator;
        }

        public IServiceLocator ServiceLocator { get; private set; }

        /// <summary>
        /// Der IViewManager der Anwendung, beim ersten Zugriff aus dem ServiceLocator geholt.
        /// </summary>
        public IViewManager ViewManager
        {
            get { return _ViewManager ?? (_ViewManager = ServiceLocator.GetInstance<IViewManager>()); }
        }

        /// <summary>
        /// Der ILocalizedResourceProvider der Anwendung, beim ersten Zugriff aus dem ServiceLocator geholt.
        /// </summary>
        public ILocalizedResourceProvider LocalizedResourceProvider
        {
            get { return _LocalizedResourceProvider ?? (_LocalizedResourceProvider = ServiceLocator.GetInstance<ILocalizedResourceProvider>()); }
        }

        public ICommand SaveCommand
        {
            get { return _SaveCommand; }
            set
            {
                if (_SaveCommand != value)
                {
                    _SaveCommand = value;
                    RaisePropertyChanged(() => SaveCommand);
                }
            }
        }

        /// <summary>
        /// Das eigene Speichern des ViewModels (null: keines).
        /// </summary>
        public virtual ICommand InternalSaveCommand
        {
            get { return _InternalSaveCommand ?? (_InternalSaveCommand = new RelayCommand(ServiceLocator, InternalSave, InternalCanSave)); }
        }

        /// <summary>
        /// Ob das eigene Speichern (z.B. OK eines Dialogs) möglich ist.
        /// </summary>
        protected virtual bool InternalCanSave(object parameter)
        {
            return true;
        }

        /// <summary>
        /// Das eigene Speichern des ViewModels.
        /// </summary>
        protected virtual void InternalSave(object parameter)
        {
        }

        /// <summary>
        /// Hilfedatei und Thema dieses ViewModels (null: keine Hilfe).
        /// </summary>
        protected virtual Tuple<string, string> GetHelpInformation()
        {
            return null;
        }

        /// <summary>
        /// Der IExceptionManager der Anwendung.
        /// </summary>
        protected IExceptionManager ExceptionManager
        {
            get { return ServiceLocator.GetInstance<IExceptionManager>(); }
        }

        /// <summary>
        /// Führt InternalSaveCommand und danach SaveCommand aus, soweit vorhanden und ausführbar.
        /// </summary>
        public ICommand CompositeSaveCommand
        {
            get
            {
                return _CompositeSaveCommand ?? (_CompositeSaveCommand = new RelayCommand(ServiceLocator,
                    p =>
                    {
                        ExecuteIfPossible(InternalSaveCommand, p);
                        ExecuteIfPossible(SaveCommand, p);
                    },
                    p => (InternalSaveCommand != null && InternalSaveCommand.CanExecute(p)) || (SaveCommand != null && SaveCommand.CanExecute(p))));
            }
        }

        public virtual bool DisableImplicitSave { get; protected set; }

        public event EventHandler SetupDone;

        public event EventHandler TeardownDone;

        public bool IsSetupDone
        {
            get { return _IsSetupDone; }
            set
            {
                if (_IsSetupDone != value)
                {
                    _IsSetupDone = value;
                    RaisePropertyChanged(() => IsSetupDone);
                    if (value)
                    {
                        SetupDone.SafeInvoke(this, EventArgs.Empty);
                    }
                }
            }
        }

        public bool IsTeardownDone
        {
            get { return _IsTeardownDone; }
            set
            {
                if (_IsTeardownDone != value)
                {
                    _IsTeardownDone = value;
                    RaisePropertyChanged(() => IsTeardownDone);
                    if (value)
                    {
                        TeardownDone.SafeInvoke(this, EventArgs.Empty);
                    }
                }
            }
        }

        [Obsolete("Verwenden Sie stattdessen ISetupTeardown")]
        public virtual void Close()
        {
            Dispose();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
        }

        private static void ExecuteIfPossible(ICommand command, object parameter)
        {
            if (command != null && command.CanExecute(parameter))
            {
                command.Execute(parameter);
            }
        }
    }
}
