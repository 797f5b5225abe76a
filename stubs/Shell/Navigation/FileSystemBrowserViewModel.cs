// Stand-in for the WPF shell's file dialog ("OpenSaveFileSystem"): the caller sets title, filters, type and
// selection mode; the user (the view manager's DialogHandler here) picks SelectedItems and answers.
using System.Collections.Generic;
using System.IO;
using Microsoft.Practices.ServiceLocation;
using Daltetec.Framework.Client.Core.Infrastructure;

namespace Daltetec.Pelriro.Client.Core.Infrastructure
{
    public class FileSystemBrowserViewModel : TitledViewModelBase, IFileSystemBrowserViewModel
    {
        public const string ViewName = "OpenSaveFileSystem";

        public FileSystemBrowserViewModel(IServiceLocator serviceLocator)
            : base(serviceLocator)
        {
            Filters = new List<FilterType>();
            SelectedItems = new List<FileSystemInfo>();
        }

        public bool CheckPathExists { get; set; }

        public string DefaultItemName { get; set; }

        public DialogType DialogType { get; set; }

        public IList<FilterType> Filters { get; set; }

        public IEnumerable<FileSystemInfo> SelectedItems { get; set; }

        public string InitialDirectory { get; set; }

        public bool MultiSelect { get; set; }
    }
}
