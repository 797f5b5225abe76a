/*
 * Defines the base view model contract: property change notification, setup and teardown status, a
 * service locator, three save commands and a flag for implicit saving.
 */
using Microsoft.Practices.ServiceLocation;
using System;
using System.ComponentModel;
using System.Windows.Input;

namespace Daltetec.Framework.Client.Core.Infrastructure
{
    public interface IViewModel : INotifyPropertyChanged, ISetupTeardownDone
    {
        #region Close

        /// <summary>
        /// Obsolete produces a compiler warning at each use and points callers to ISetupTeardown.
        /// </summary>
        [Obsolete("Verwenden Sie stattdessen ISetupTeardown")]
        void Close();

        #endregion

        IServiceLocator ServiceLocator { get; }

        ICommand SaveCommand { get; set; }

        /// <summary>
        /// Browsable false hides this command from designer property grids; it stays accessible in
        /// code.
        /// </summary>
        [Browsable(false)]
        ICommand InternalSaveCommand { get; }

        ICommand CompositeSaveCommand { get; }

        bool DisableImplicitSave { get; }
    }
}
