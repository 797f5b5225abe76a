/*
 * File-system browser view model. DialogType chooses opening a file, opening a directory or
 * saving. Filters, InitialDirectory, DefaultItemName, MultiSelect and CheckPathExists are its
 * settings, and SelectedItems holds FileSystemInfo entries, which can be files or directories.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;

namespace Daltetec.Framework.Client.Core.Infrastructure
{
    public interface IFileSystemBrowserViewModel : IViewModel, INotifyPropertyChanged, ISetupTeardownDone
    {
        bool CheckPathExists { get; set; }
        string DefaultItemName { get; set; }
        DialogType DialogType { get; set; }
        IList<FilterType> Filters { get; set; }
        IEnumerable<FileSystemInfo> SelectedItems { get; set; }
        string InitialDirectory { get; set; }
        bool MultiSelect { get; set; }
        string Title { get; set; }
    }
}
