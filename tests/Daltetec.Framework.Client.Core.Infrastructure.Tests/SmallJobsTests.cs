/*
 * Collects small checks on framework helpers, most of them against their own Host. They check that
 * ActiveDocumentService raises only on a real change and that NotifyPropertyChangedBase reports
 * the sender it was given. They check that AddChild wires up the parent and the locator, and that
 * ValidationHelper maps severities to icons. They check that SharedFunctions shows message boxes
 * only through the registered ViewManager on the UI thread and resolves named view models. The
 * last test checks that ConvertToUnsecureString handles null. Read fetches a public property by
 * reflection, because the view models come back typed as object.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Security;
using Microsoft.Practices.ServiceLocation;
using Microsoft.Practices.Unity;
using Daltetec.Framework.Shared.Core.BasicServices;
using Daltetec.Framework.Shared.Core.BasicServices.Common;
using Xunit;

namespace Daltetec.Framework.Client.Core.Infrastructure.Tests
{
    public class SmallJobsTests
    {
        /// <summary>
        /// Minimal concrete subclasses: the tests need only what the base classes provide.
        /// </summary>
        private sealed class Document : ViewModelBase
        {
            public Document(IServiceLocator serviceLocator) : base(serviceLocator)
            {
            }
        }

        private sealed class Node : TreeViewItemViewModelBase
        {
            public Node(IServiceLocator serviceLocator) : base(serviceLocator)
            {
            }
        }

        /// <summary>
        /// Passes its sender on to the base; the PropertyChanged test expects that object, not the
        /// Person, as the event's sender.
        /// </summary>
        private sealed class Person : NotifyPropertyChangedBase
        {
            public Person(object sender) : base(sender)
            {
            }

            public string Name { get; set; }

            public void NameChanged()
            {
                RaisePropertyChanged(() => Name);
            }
        }

        private static object Read(object viewModel, string property)
        {
            return viewModel.GetType().GetProperty(property).GetValue(viewModel, null);
        }

        [Fact]
        public void ActiveDocumentService_RaisesOnlyWhenAnotherDocumentIsSelected()
        {
            var host = new Host();
            var service = new ActiveDocumentService();
            var first = new Document(host.Locator);
            int raised = 0;
            service.SelectedDocumentChanged += (s, e) => raised++;

            // Trace: the change from null to first raises, setting first again does not, and a new
            // document raises again, so raised ends at 2.
            service.SelectedDocument = first;
            service.SelectedDocument = first;
            service.SelectedDocument = new Document(host.Locator);

            Assert.Equal(2, raised);
        }

        [Fact]
        public void NotifyPropertyChangedBase_ReportsThePropertyNameAndTheChosenSender()
        {
            object owner = new object();
            var person = new Person(owner);
            object sender = null;
            string name = null;
            person.PropertyChanged += (s, e) => { sender = s; name = e.PropertyName; };

            // The reported property name comes from the lambda in NameChanged.
            person.NameChanged();

            Assert.Same(owner, sender);
            Assert.Equal("Name", name);
        }

        [Fact]
        public void TreeViewItem_AddChildCreatesTheChildUnderItsParent()
        {
            var root = new Node(new Host().Locator);

            // AddChild creates the Node itself, sets its Parent, adds it to Items and gives it the
            // parent's locator.
            Node child = root.AddChild<Node>();

            Assert.Same(root, child.Parent);
            Assert.Same(child, Assert.Single(root.Items));
            Assert.Same(root.ServiceLocator, child.ServiceLocator);
        }

        [Fact]
        public void ValidationHelper_BuildsTextIconAndSeverity()
        {
            var host = new Host();

            // One key and resource set give a view model whose Text is the resolved string. With
            // Warning severity its Icon is the "Warning" entry of DialogResources.
            object single = ValidationHelper.CreateErrorViewModel(host.Resources, "PflichtEingabe_Text", "Daltetec.Framework.Client.Core.Infrastructure.ManualDefinedResources", ErrorInfoSeverity.Warning);
            var errors = new MultipleErrorInfo(new[]
            {
                new ErrorInfo("MsgBox_Save_Text", "Daltetec.Framework.Client.Core.Infrastructure.DialogResources", null, ErrorInfoSeverity.Info),
                new ErrorInfo("DeleteDialog_Title", "Daltetec.Framework.Client.Core.Infrastructure.DialogResources", null, ErrorInfoSeverity.Error),
            });
            // From an Info entry and an Error entry, the combined view model takes Error as its
            // severity and the "Stop" icon, and its text includes the Error entry's text.
            object multiple = ValidationHelper.CreateErrorViewModel(host.Resources, errors);

            Assert.Equal("Dies ist ein Pflichtfeld.", (string)Read(single, "Text"));
            Assert.Equal(ErrorInfoSeverity.Warning, (ErrorInfoSeverity)Read(single, "Severity"));
            Assert.Equal(host.Resources.GetValue("Warning", "Daltetec.Framework.Client.Core.Infrastructure.DialogResources"), Read(single, "Icon"));
            Assert.NotNull(Read(single, "Icon"));
            Assert.Equal(ErrorInfoSeverity.Error, (ErrorInfoSeverity)Read(multiple, "Severity"));
            Assert.Contains("Löschen", (string)Read(multiple, "Text"));
            Assert.Equal(host.Resources.GetValue("Stop", "Daltetec.Framework.Client.Core.Infrastructure.DialogResources"), Read(multiple, "Icon"));
        }

        [Fact]
        public void SharedFunctions_ShowsTheMessageThroughTheViewManagerAndSetsUpViewModels()
        {
            var host = new Host();
            // The handler plays the user and answers No, while the ViewManager records every box
            // it is asked to show.
            host.ViewManager.MessageBoxHandler = (text, caption, buttons) => DialogResult.No;
            var document = new Document(host.Locator);
            // Registered under the name "Liste", which SetupViewModel receives as its view name;
            // the same instance comes back.
            host.Container.RegisterInstance<IViewModel>("Liste", document);

            DialogResult answer = SharedFunctions.ShowMessageBox(host.Locator, "Titel", "Text", DialogButtonsKind.YesNo, DialogImageKind.Question);
            Document setUp = SharedFunctions.SetupViewModel<Document>("ListRegion", "Liste", host.ViewManager);

            Assert.Equal(DialogResult.No, answer);
            // The box is recorded as (text, caption, buttons, image), the reverse of the
            // caption-then-text order that ShowMessageBox takes.
            Assert.Equal(Tuple.Create("Text", "Titel", DialogButtonsKind.YesNo, DialogImageKind.Question), Assert.Single(host.ViewManager.Messages));
            Assert.Same(document, setUp);
            Assert.Equal("Speichern", SharedFunctions.GetResourceString<DialogResources>(host.Resources, "MsgBox_Save_TitleText"));
        }

        [Fact]
        public void SharedFunctions_RefusesAMessageBoxOffTheUiThread()
        {
            var host = new Host();
            Exception error = null;
            // Host registered the test thread's dispatcher, so a call from this other thread must
            // fail with InvalidOperationException before anything reaches the ViewManager.
            // Record.Exception keeps the exception inside the thread, so the assertions can read
            // it after Join.
            var thread = new System.Threading.Thread(() =>
            {
                error = Record.Exception(() => SharedFunctions.ShowMessageBox(host.Locator, "Titel", "Text", DialogButtonsKind.OK, DialogImageKind.None));
            });
            thread.Start();
            thread.Join();

            Assert.IsType<InvalidOperationException>(error);
            Assert.Empty(host.ViewManager.Messages);
        }

        [Fact]
        public void SecureString_ConvertsToPlainText()
        {
            var secure = new SecureString();
            foreach (char c in "Geheim")
            {
                secure.AppendChar(c);
            }

            Assert.Equal("Geheim", secure.ConvertToUnsecureString());
            // The extension method is called on a null SecureString and returns an empty string
            // rather than throwing.
            Assert.Equal(string.Empty, ((SecureString)null).ConvertToUnsecureString());
        }
    }
}
