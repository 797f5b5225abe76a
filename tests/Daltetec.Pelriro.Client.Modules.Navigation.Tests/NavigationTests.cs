using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Microsoft.Practices.ServiceLocation;
using Microsoft.Practices.Unity;
using AppServer.Navigation;
using Daltetec.Framework.Client.Core.Infrastructure;
using Daltetec.Framework.Client.Modules.Navigation;
using Daltetec.Framework.Shared.Core.BusinessEntities;
using Daltetec.Framework.Shared.Core.BusinessEntities.Navigation;
using Daltetec.Pelriro.Client.Core.GlobalCmcs;
using Daltetec.Pelriro.Client.Core.Infrastructure;
using Daltetec.Pelriro.Client.Modules.Navigation.Commands;
using Daltetec.Pelriro.Client.Modules.Navigation.RecentDocuments;
using Xunit;

namespace Daltetec.Pelriro.Client.Modules.Navigation.Tests
{
    public class NavigationTests
    {
        /// <summary>
        /// The id the server's filter group entries carry for the opened company; the filter group
        /// test compares IdCompany against it.
        /// </summary>
        private static readonly Guid Company1 = new Guid("00000001-0000-0000-0000-000000000001");

        private static List<FolderStructureEntry> ServerEntries(Host host)
        {
            return host.Server.Data.List<FolderStructureEntry>("FolderStructure");
        }

        /// <summary>
        /// The text of the last message shown through the view manager; Last throws if no message
        /// was shown.
        /// </summary>
        private static string LastMessage(Host host)
        {
            return host.ViewManager.Messages.Last().Item1;
        }

        [Fact]
        public void LoadCompany_ShowsTheSelectedYearsWithRegistersDocumentsAndUsedFilterGroups()
        {
            ClientDomain.Run(host =>
            {
                // Only 2024 is selected, so the root lists that year and the year-independent
                // branch, although the company has structure years 2023 and 2024.
                NavigationCmc cmc = host.Open(1, 2024);

                Assert.Equal("Muster GmbH", cmc.CurrentCompany.Name);
                Assert.Equal(new[] { 2023, 2024 }, cmc.CurrentCompany.StructureYears);
                Assert.Equal(new[] { "2024", "Jahresunabhängig" }, cmc.NavigationContainer.Root.Items.Select(i => i.Title));
                Assert.True(Host.Node<RegisterViewModel>(cmc, "2024").IsYear);
                // The path reaches a document two levels below the year register.
                Assert.IsType<DocumentViewModel>(Host.Node<NavigationItemViewModelBase>(cmc, "2024/Buchhaltung/Bilanz 2024"));
                // The filter groups expected in the pane, in this order.
                Assert.Equal(new[] { "Dokumente-DMS", "Buchhaltung" }, cmc.NavigationContainer.Groups.Select(g => g.Title));
            });
        }

        [Fact]
        public void PaneSettings_SaveTheExpandedRegistersTheSelectionAndTheGroupOrder()
        {
            ClientDomain.Run(host =>
            {
                NavigationCmc cmc = host.Open(1, 2024);
                var register = Host.Node<RegisterViewModel>(cmc, "2024");
                register.ToggleCommand.Execute(null);
                Host.Node<RegisterViewModel>(cmc, "2024/Buchhaltung").CollapseCommand.Execute(null);
                Host.Node<DocumentViewModel>(cmc, "2024/Buchhaltung/Bilanz 2024").IsSelectedInTree = true;

                NavigationYearDependentSettingsPoco settings = cmc.NavigationContainer.GetYearDependentSettings();

                // After toggling the year open and clicking through Buchhaltung, the settings list
                // both register keys as expanded, year first.
                Assert.Equal(new[] { register.Key, Host.Node<RegisterViewModel>(cmc, "2024/Buchhaltung").Key }, settings.ExpandedTreeItems);
                Assert.Equal(Host.Node<DocumentViewModel>(cmc, "2024/Buchhaltung/Bilanz 2024").Key, settings.SelectedTreeItemKey);
                // Order ids 0 and 1 are the positions of the two filter groups.
                Assert.Equal(new[] { 0, 1 }, settings.FilterGroupSettings.Values.Select(f => f.OrderId));
            });
        }

        [Fact]
        public void CutAndPaste_MovesTheDocumentToTheOtherRegister()
        {
            ClientDomain.Run(host =>
            {
                NavigationCmc cmc = host.Open(1, 2023);
                var document = Host.Node<DocumentViewModel>(cmc, "2023/Buchhaltung/Kontenblatt");
                var target = Host.Node<RegisterViewModel>(cmc, "2023/Steuern");

                // Cut must be enabled on a document, and it enables paste on another register.
                Assert.True(document.CutCommand.CanExecute(null));
                document.CutCommand.Execute(null);
                Assert.True(target.PasteCommand.CanExecute(null));
                target.PasteCommand.Execute(null);

                // The moved document comes first among the target's children, ahead of the
                // register's own document.
                Assert.Equal(new[] { "Kontenblatt", "Umsatzsteuer 2023" }, target.Items.Select(i => i.Title));
                Assert.DoesNotContain(Host.Node<RegisterViewModel>(cmc, "2023/Buchhaltung").Items, i => i == document);
                // On the server the moved entry's parent id now equals the target register's
                // folder structure id.
                Assert.Equal(target.DocumentPoco.IdFolderStructure, ServerEntries(host).Single(e => e.Id == document.DocumentPoco.IdFolderStructure).IdParent);
            });
        }

        [Fact]
        public void CopyAndPaste_StoresACopyNamedAfterTheOriginal()
        {
            ClientDomain.Run(host =>
            {
                NavigationCmc cmc = host.Open(1, 2023);
                var document = Host.Node<DocumentViewModel>(cmc, "2023/Buchhaltung/Kontenblatt");
                var target = Host.Node<RegisterViewModel>(cmc, "2023/Steuern");

                // Copy leaves the original in place; paste adds a new entry whose title gets the
                // prefix shown below.
                document.CopyCommand.Execute(null);
                target.PasteCommand.Execute(null);

                // The copy is taken as the first child, ahead of the register's existing document.
                var copy = target.Items.First();
                Assert.Equal("Kopie von Kontenblatt", copy.Title);
                // The copy has its own server entry under the target register.
                Assert.Contains(ServerEntries(host), e => e.Id == copy.DocumentPoco.IdFolderStructure && e.IdParent == target.DocumentPoco.IdFolderStructure);
                Assert.Contains(Host.Node<RegisterViewModel>(cmc, "2023/Buchhaltung").Items, i => i == document);
            });
        }

        [Fact]
        public void DroppedFiles_BecomeCorrespondenceDocumentsOfTheRegister()
        {
            ClientDomain.Run(host =>
            {
                NavigationCmc cmc = host.Open(1, 2023);
                var register = Host.Node<RegisterViewModel>(cmc, "2023/Steuern");
                // The placement manager comes from the window's locator, so it works on this
                // window's tree.
                var placement = cmc.ServiceLocator.GetInstance<INavigationItemPlacementManager>();

                Assert.True(placement.CanPlaceDocumentExternal(register.DocumentPoco));
                // The dropped path becomes the entry's document settings on the server, and its
                // file name becomes the title.
                placement.PlaceDocumentExternal(register.DocumentPoco, new[] { "/tmp/Brief an das Finanzamt.pdf" }, 0, false);

                var letter = register.Items.First();
                Assert.Equal("Brief an das Finanzamt.pdf", letter.Title);
                Assert.Same(register.DocumentPoco, letter.DocumentPoco.Parent);
                Assert.Contains(ServerEntries(host), e => e.Name == "Brief an das Finanzamt.pdf" && e.IdParent == register.DocumentPoco.IdFolderStructure && e.DocumentSettings == "/tmp/Brief an das Finanzamt.pdf");
            });
        }

        [Fact]
        public void PastingACopyOfASingleInstanceDocument_IsRefusedWithTheReason()
        {
            ClientDomain.Run(host =>
            {
                NavigationCmc cmc = host.Open(1, 2023);
                // The copied document is one that may exist only once per year, so pasting it in
                // the same year must be refused with the reason.
                Host.Node<DocumentViewModel>(cmc, "2023/Buchhaltung/Bilanz 2023").CopyCommand.Execute(null);
                var target = Host.Node<RegisterViewModel>(cmc, "2023/Steuern");

                target.PasteCommand.Execute(null);

                // A refused paste leaves the target with its single existing child.
                Assert.Single(target.Items);
                Assert.Contains("Das Dokument darf nur einmal im selben Jahr vorhanden sein.", LastMessage(host));
            });
        }

        [Fact]
        public void PastingARegisterIntoItself_IsRefused()
        {
            ClientDomain.Run(host =>
            {
                NavigationCmc cmc = host.Open(1, 2023);
                var register = Host.Node<RegisterViewModel>(cmc, "2023/Steuern");
                register.CutCommand.Execute(null);
                // A paste command is built directly on the register that was just cut. CanExecute
                // must be false, and ExecuteImpl is still called so that the message and the
                // unchanged node can be checked.
                var paste = new PasteDocumentCommand(register, false, host.ViewManager, register.LocalizedResourceProvider);

                Assert.False(paste.CanExecute(null));
                paste.ExecuteImpl(null);

                Assert.Contains("Einfügen nur im selben Register möglich.", LastMessage(host));
                // The register is still the same node instance at its path, so the refused paste
                // did not rebuild it.
                Assert.Same(register, Host.Node<RegisterViewModel>(cmc, "2023/Steuern"));
            });
        }

        [Fact]
        public void Delete_AsksAndRemovesTheDocumentFromTreeAndServer()
        {
            ClientDomain.Run(host =>
            {
                NavigationCmc cmc = host.Open(1, 2023);
                var document = Host.Node<DocumentViewModel>(cmc, "2023/Buchhaltung/Kontenblatt");

                // Delete asks first, naming the document; the recorded question and the removal
                // from tree and server show the answer allowed it.
                document.DeleteCommand.Execute(null);

                Assert.Equal("Soll das Dokument 'Kontenblatt' gelöscht werden?", LastMessage(host));
                Assert.Equal(new[] { "Bilanz 2023" }, Host.Node<RegisterViewModel>(cmc, "2023/Buchhaltung").Items.Select(i => i.Title));
                // The deleted entry's id is read from the view model after the deletion, so the
                // view model must still hold its poco.
                Assert.DoesNotContain(ServerEntries(host), e => e.Id == document.DocumentPoco.IdFolderStructure);
            });
        }

        [Fact]
        public void AddDocument_OffersTheCompanysTemplatesAndStoresTheChosenOneUnderTheRegister()
        {
            ClientDomain.Run(host =>
            {
                NavigationCmc cmc = host.Open(1, 2023);
                var register = Host.Node<RegisterViewModel>(cmc, "2023/Steuern");
                // The register is selected as a user would select it before adding.
                register.IsSelectedInTree = true;
                List<string> offered = null;
                // The handler records the offered template titles and picks one by title, as the
                // user would in the dialog.
                AnswerDialogs(host, cmc, "AddDocumentTemplate", viewModel =>
                {
                    var dialog = (AddDocumentTemplateViewModel)viewModel;
                    offered = dialog.Templates.Select(t => t.Title).ToList();
                    dialog.SelectedTemplate = dialog.Templates.Single(t => t.Title == "Kontenblatt");
                });

                // The subclass skips the dialog window's setup, and AddThenSelect accepts a
                // failure of the selection step that follows the add.
                AddThenSelect(() => { new AddDocumentByDialog(register, host.ViewManager).Execute(null); return true; });

                // The four templates of the company are offered in this order.
                Assert.Equal(new[] { "Bilanz", "Kontenblatt", "Stammblatt", "Umsatzsteuer" }, offered);
                Assert.Equal(new[] { "Kontenblatt", "Umsatzsteuer 2023" }, register.Items.Select(i => i.Title));
                Assert.IsType<DocumentViewModel>(register.Items.First());
                // The new server entry is a document of year 2023 stored under the register.
                Assert.Contains(ServerEntries(host), e => e.Name == "Kontenblatt" && e.Type == FolderStructureType.Document && e.Year == 2023 && e.IdParent == register.DocumentPoco.IdFolderStructure);
            });
        }

        [Fact]
        public void AddRegister_StoresTheNamedRegisterAndRefusesANameUsedBesideIt()
        {
            ClientDomain.Run(host =>
            {
                NavigationCmc cmc = host.Open(1, 2023);
                var register = Host.Node<RegisterViewModel>(cmc, "2023/Steuern");
                register.IsSelectedInTree = true;
                var command = new AddRegisterByDialog(register, host.ViewManager);
                AnswerDialogs(host, cmc, "AddRegister", viewModel => ((AddRegisterViewModel)viewModel).Name = "Lohn");
                AddThenSelect(() => { command.Execute(null); return true; });
                // Same name with other case and surrounding spaces: the add must be refused, so
                // this second Execute is not wrapped in AddThenSelect.
                AnswerDialogs(host, cmc, "AddRegister", viewModel => ((AddRegisterViewModel)viewModel).Name = " lohn ");
                command.Execute(null);

                Assert.IsType<RegisterViewModel>(register.Items.Single(i => i.Title == "Lohn"));
                // Only one server entry matches after lower-casing and trimming, which shows the
                // second name was not stored.
                Assert.Single(ServerEntries(host), e => e.Name.ToLower().Trim() == "lohn");
                Assert.Contains(ServerEntries(host), e => e.Name == "Lohn" && e.Type == FolderStructureType.Register && e.IdParent == register.DocumentPoco.IdFolderStructure);
            });
        }

        [Fact]
        public void AddingASingleInstanceTemplateTwiceInAYear_IsRefusedNamingTheTemplateByItsTitle()
        {
            ClientDomain.Run(host =>
            {
                NavigationCmc cmc = host.Open(1, 2023);
                var register = Host.Node<RegisterViewModel>(cmc, "2023/Steuern");
                DocumentTemplatePoco bilanz = Host.Node<DocumentViewModel>(cmc, "2023/Buchhaltung/Bilanz 2023").DocumentPoco.DocumentTemplate;
                // The template reuses the existing balance template's id, is marked
                // single-instance and takes its title from a resource key; the message below must
                // name it by that localized title, not by the document name.
                var template = new DocumentTemplatePoco { Id = bilanz.Id, IsSingleInstance = true, ResxKeyTitle = "Text_Search", ResxNameTitle = typeof(NavigationResourceStrings).FullName };
                var chosen = new DocumentPoco { DocumentName = "Bilanz", CalendarYear = 2023, FolderStructureType = FolderStructureType.Document, DocumentTemplate = template, Parent = register.DocumentPoco };

                // Add returns false on refusal and leaves the register with its one existing
                // child.
                Assert.False(new AddDocumentAfterDialog(register, host.ViewManager).Add(new List<DocumentPoco> { chosen }));

                Assert.StartsWith("Die Vorlage 'Suchen' existiert in diesem Jahr bereits.", LastMessage(host));
                Assert.Single(register.Items);
            });
        }

        [Fact]
        public void NewFilterGroup_IsStoredWhenTheUserMovesOnWithAValidName()
        {
            ClientDomain.Run(host =>
            {
                NavigationCmc cmc = host.Open(1, 2024);
                // The filter group dialog is built directly on the window's locator and
                // initialized on a register.
                var dialog = new ApplyFilterGroupsViewModel(cmc.ServiceLocator);
                dialog.Initialize(Host.Node<RegisterViewModel>(cmc, "2024/Steuern"));
                FilterGroupViewModel other = dialog.Groups.Single(g => g.Name == "Buchhaltung");

                dialog.NewFilterGroupCommand.Execute(null);
                FilterGroupViewModel created = dialog.SelectedGroup;
                created.Text = "Meine Gruppe";
                // Moving the selection away from the new group ends its edit mode; the asserts
                // show the group was stored with a valid name.
                dialog.SelectedGroup = other;

                Assert.False(created.IsInEditMode);
                Assert.Contains(host.Server.Data.List<FilterGroupEntry>("FilterGroups"), f => f.DisplayName == "Meine Gruppe" && f.IsUserDefined && f.IdCompany == Company1);
            });
        }

        [Fact]
        public void RestoreDefaultFilterGroups_RemovesTheUserDefinedGroups()
        {
            ClientDomain.Run(host =>
            {
                NavigationCmc cmc = host.Open(1, 2024);
                // A user-defined group is created first through the cache, so restoring has
                // something to remove.
                cmc.PersistFilterGroupPoco(new FilterGroupPocoOld { DisplayName = "Meine Gruppe", IsUserDefined = true }, PersistAction.Create);
                var dialog = new ApplyFilterGroupsViewModel(cmc.ServiceLocator);
                dialog.Initialize(Host.Node<RegisterViewModel>(cmc, "2024/Steuern"));

                dialog.RestoreDefaultCommand.Execute(null);

                // After restore only the two default groups remain in the cache, and the server
                // holds no user-defined group.
                Assert.Equal(new[] { "Buchhaltung", "Steuern" }, cmc.AllFilterGroups.Select(f => f.DisplayName));
                Assert.DoesNotContain(host.Server.Data.List<FilterGroupEntry>("FilterGroups"), f => f.IsUserDefined);
            });
        }

        [Fact]
        public void Search_FindsTheNextAndThePreviousHit()
        {
            ClientDomain.Run(host =>
            {
                NavigationCmc cmc = host.Open(1, 2023, 2024);
                var search = cmc.ServiceLocator.GetInstance<NavigationSearchManager>();

                // The search keeps its place: with 2023 and 2024 open, FindNextResult yields the
                // 2023 balance and then the 2024 one, FindPreviousResult steps back to 2023, and
                // one more step back yields null.
                Assert.Equal("Bilanz 2023", search.FindNextResult("bilanz", false, false).Title);
                Assert.Equal("Bilanz 2024", search.FindNextResult("bilanz", false, false).Title);
                Assert.Equal("Bilanz 2023", search.FindPreviousResult("bilanz").Title);
                Assert.Null(search.FindPreviousResult("bilanz"));
            });
        }

        [Fact]
        public void ReleaseLink_SwitchesToTransmissionAndShowsItOnTheNode()
        {
            ClientDomain.Run(host =>
            {
                NavigationCmc cmc = host.Open(1, 2024);
                var link = Host.Node<DocumentViewModel>(cmc, "2024/Buchhaltung/Freigabe Kunde");
                var changes = new List<string>();
                // Collects the names of the change notifications to check their order.
                link.PropertyChanged += (s, e) => changes.Add(e.PropertyName);

                link.ReleaseDocumentCommand.Execute(null);

                Assert.Equal(ReleaseType.TransmitionAccess, link.ReleaseType);
                Assert.Equal(ReleaseType.TransmitionAccess, ServerEntries(host).Single(e => e.Id == link.DocumentPoco.IdFolderStructure).ReleaseType);
                // IndexOf is -1 if ReleaseType never fired, which falls outside the range;
                // otherwise ReleaseType must come no later than the last OverlayIcon3
                // notification.
                Assert.InRange(changes.IndexOf("ReleaseType"), 0, changes.LastIndexOf("OverlayIcon3"));
            });
        }

        [Fact]
        public void WithdrawingALinkThatUsersStillUse_IsRefusedNamingTheUsers()
        {
            ClientDomain.Run(host =>
            {
                NavigationCmc cmc = host.Open(1, 2024);
                var link = Host.Node<DocumentViewModel>(cmc, "2024/Buchhaltung/Freigabe Steuerberater");

                // This link is still used by another user, so withdrawing it is refused: the
                // release stays at transmission access and the message ends with the list of those
                // users.
                link.ReleaseDocumentCommand.Execute(null);

                Assert.Equal(ReleaseType.TransmitionAccess, link.ReleaseType);
                Assert.EndsWith("folgender Benutzer das Dokument verknüpft hat:\nmueller (\"Steuerbüro Müller\")", LastMessage(host));
            });
        }

        [Fact]
        public void DocuwareSearchAndArchiving_EndAtTheLicenceRefusal()
        {
            ClientDomain.Run(host =>
            {
                NavigationCmc cmc = host.Open(1, 2024);
                var document = Host.Node<DocumentViewModel>(cmc, "2024/Buchhaltung/Bilanz 2024");

                // Both archive commands are expected to be disabled without the licence.
                Assert.False(document.SearchDocuwareArchiveCommand.CanExecute(null));
                Assert.False(document.SendToArchiveCommand.CanExecute(null));
            });
        }

        [Fact]
        public void PinningARecentDocument_IsWrittenToTheUsersSettings()
        {
            ClientDomain.Run(host =>
            {
                NavigationCmc cmc = host.Open(1, 2024);
                var recent = cmc.ServiceLocator.GetInstance<IRecentDocumentItemCmc>();
                // Adding the document writes a recent-documents entry for the company into the
                // user's settings.
                recent.AddOrUpdateDocument((CompanyPoco)cmc.CurrentCompany, Host.Node<DocumentViewModel>(cmc, "2024/Buchhaltung/Bilanz 2024").DocumentPoco, false);
                RecentCompanySettingsPoco company = recent.GetRecentSettingCompanies().Single();
                var owner = new RecentCompanyViewModel(cmc.ServiceLocator, recent);
                owner.Parameterize(company);
                var document = new RecentDocumentViewModel(cmc.ServiceLocator, recent);
                document.Parameterize(company.RecentDocuments.Single(), owner);

                // Setting IsPinned is expected to write the pin to the settings, which the new
                // client below reads back.
                document.IsPinned = true;

                // A new client over a new setting client reads the settings again, so the pin is
                // checked as stored rather than as held by the first client.
                var reread = new RecentDocumentItemCmcClient(new SettingCmcClient(cmc.ServiceLocator));
                Assert.True(reread.GetRecentSettingCompanies().Single().RecentDocuments.Single().IsPinned);
                // The title begins with the document name and a separator.
                Assert.StartsWith("Bilanz 2024 - ", document.Title);
            });
        }

        /// <summary>
        /// Adds the entries; the selection of the first one is then queued with Dispatcher.BeginInvoke(Delegate, priority),
        /// which Mono's WindowsBase does not implement, so only that last step may fail here.
        /// </summary>
        private static void AddThenSelect(Func<bool> add)
        {
            // If add throws, added stays false and the error must be NotImplementedException. For
            // example: add returns true, the test passes; add throws NotImplementedException, it
            // passes; any other exception fails with its text; add returns false without throwing,
            // it fails with "nothing added".
            bool added = false;
            Exception error = Record.Exception(() => added = add());
            Assert.True(added || error is NotImplementedException, error == null ? "nothing added" : error.ToString());
        }

        /// <summary>
        /// The user's part in the window's dialogs: the shell sets the dialog's view model up, the user fills it in and
        /// answers OK (the view manager then runs its save as the OK button does).
        /// </summary>
        private static void AnswerDialogs(Host host, NavigationCmc cmc, string expectedView, Action<IViewModel> fillIn)
        {
            // Dialog view models are resolved from the window's container so they work with this
            // window's NavigationCmc.
            host.ViewManager.DialogContainer = cmc.ServiceLocator.GetInstance<IUnityContainer>();
            // Each dialog shown while this handler is set must be the expected view; the handler
            // is not reset, and each test has a Host of its own.
            host.ViewManager.DialogHandler = (module, viewModel) =>
            {
                Assert.Equal(expectedView, module);
                fillIn(viewModel);
                return DialogResult.Ok;
            };
        }

        /// <summary>The add commands with their dialog; the dialog window's size and place need PresentationFramework.</summary>
        private sealed class AddDocumentByDialog : AddDocumentCommand
        {
            public AddDocumentByDialog(RegisterViewModel register, IViewManager viewManager)
                : base(register, viewManager, register.LocalizedResourceProvider)
            {
            }

            /// <summary>
            /// Left empty to skip the dialog window's size and position setup.
            /// </summary>
            protected override void InitializeViewStartupProperties(IView view)
            {
            }
        }

        private sealed class AddRegisterByDialog : AddRegisterCommand
        {
            public AddRegisterByDialog(RegisterViewModel register, IViewManager viewManager)
                : base(register, viewManager, register.LocalizedResourceProvider)
            {
            }

            protected override void InitializeViewStartupProperties(IView view)
            {
            }
        }

        /// <summary>The add-document command past its dialog: the chosen entries.</summary>
        private sealed class AddDocumentAfterDialog : AddDocumentCommand
        {
            public AddDocumentAfterDialog(RegisterViewModel register, IViewManager viewManager)
                : base(register, viewManager, register.LocalizedResourceProvider)
            {
            }

            public bool Add(object chosen)
            {
                // Calls the protected step that stores the chosen entries, skipping the dialog,
                // and returns its result.
                return AddNewFolderStructureEntries(chosen);
            }
        }
    }
}
