using System.IO;
using System.Linq;
using Microsoft.Practices.Unity;
using Xunit;
using Daltetec.Framework.Client.Core.Infrastructure;
using Daltetec.Pelriro.Client.Modules.Allgemein.ExternalApplications;
using Daltetec.Pelriro.Shared.Core.Allgemein.ExternalApplications;

namespace Daltetec.Pelriro.Client.Modules.Allgemein.Tests
{
    /// <summary>The external programs of the signed-in person (PsId 1), read and written over WCF.</summary>
    public class ExternalApplicationsTests
    {
        [Fact]
        public void Cache_ListsTheProgramsOfTheUserAndNoArchiveViewerWithoutLicence()
        {
            ClientDomain.Run(() =>
            {
                var cmc = Host.Current.Container.Resolve<IExternalApplicationsCmc>();
                var programme = cmc.GetAllExternalApplications().ToList();
                Assert.Equal(new[] { "Taschenrechner", "Editor", "Meine Tabelle" }, programme.Select(p => p.Title));
                // The expected arrays follow the order in which the cache returns the programs;
                // only the first is expected to be an original.
                Assert.Equal(new[] { true, false, false }, programme.Select(p => p.IsOriginal));
                // The test expects the archive viewer to be left out of the list when it is not
                // licensed.
                Assert.DoesNotContain(programme, p => p.Title == "UniArchiv");
            });
        }

        [Fact]
        public void Editor_OkSavesTheChangedProgramButAnOriginalCannotBeSaved()
        {
            ClientDomain.Run(() =>
            {
                var cmc = Host.Current.Container.Resolve<IExternalApplicationsCmc>();
                IExternalApplication tabelle = cmc.GetAllExternalApplications().Single(p => p.Title == "Meine Tabelle");
                var editor = (ExternalApplicationViewModel)Host.Current.Container.Resolve<IViewModel>(AllgemeinViewNames.ExternalApplication);
                editor.Initialize(tabelle);
                editor.Arguments = "/neu";
                editor.Validity = ExternalApplicationValidity.AllUsersButASP;
                // Saving goes through the composite command the OK button uses; the cache is then
                // asked again, so the asserts see what came back from the server rather than the
                // edited object.
                editor.CompositeSaveCommand.Execute(null);

                IExternalApplication gespeichert = cmc.GetAllExternalApplications().Single(p => p.Title == "Meine Tabelle");
                Assert.Equal("/neu", gespeichert.Arguments);
                Assert.Equal(ExternalApplicationValidity.AllUsersButASP, gespeichert.Validity);

                IExternalApplication rechner = cmc.GetAllExternalApplications().Single(p => p.Title == "Taschenrechner");
                var original = (ExternalApplicationViewModel)Host.Current.Container.Resolve<IViewModel>(AllgemeinViewNames.ExternalApplication);
                original.Initialize(rechner);
                original.Arguments = "/x";
                // For an original entry the save command must stay disabled even after a change.
                Assert.False(original.CompositeSaveCommand.CanExecute(null));
            });
        }

        [Fact]
        public void Editor_ChooseFileTakesTheProgramPickedInTheShellsFileDialog()
        {
            ClientDomain.Run(() =>
            {
                var editor = (ExternalApplicationViewModel)Host.Current.Container.Resolve<IViewModel>(AllgemeinViewNames.ExternalApplication);
                editor.Initialize(Host.Current.Container.Resolve<IExternalApplicationsCmc>().GetAllExternalApplications().Single(p => p.Title == "Meine Tabelle"));
                IFileSystemBrowserViewModel dialog = null;
                // The handler plays the user: it keeps the dialog's view model for the filter
                // check and answers OK with one chosen file.
                Host.Current.ViewManager.DialogHandler = (name, vm) =>
                {
                    dialog = (IFileSystemBrowserViewModel)vm;
                    dialog.SelectedItems = new[] { new FileInfo("/opt/tabelle/tabelle2.exe") };
                    return DialogResult.Ok;
                };
                try
                {
                    editor.ChooseFileCommand.Execute(null);
                }
                finally
                {
                    // The view manager is shared by every later test in this domain, so the
                    // handler is put back to Cancel in finally; a leftover handler would answer
                    // their dialogs with this file.
                    Host.Current.ViewManager.DialogHandler = (name, vm) => DialogResult.Cancel;
                }

                // The filters are read from the captured dialog after it closed; if no dialog was
                // shown, dialog is still null and this line throws.
                Assert.Equal(new[] { "*.exe", "*.*" }, dialog.Filters.Select(f => f.Extension));
                Assert.Equal("/opt/tabelle/tabelle2.exe", editor.Executable);
            });
        }
    }
}
