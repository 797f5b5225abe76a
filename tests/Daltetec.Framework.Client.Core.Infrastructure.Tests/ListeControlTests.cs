/*
 * Drives ListeControlViewModelBase through a list of Konto pocos, each holding one Iban.
 * KontenViewModel hands the base a factory, so Initialize creates one KontoViewModel per poco.
 * Each item validates its Iban, flags itself dirty on edits and writes back to its own poco in
 * UpdatePoco. The tests check four things: edits to an item make the list dirty and reach the
 * original pocos, deletion asks through the Host's ViewManager first, read-only disables the
 * commands, and item errors surface on the list.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Practices.ServiceLocation;
using Xunit;

namespace Daltetec.Framework.Client.Core.Infrastructure.Tests
{
    public class ListeControlTests
    {
        public class Konto
        {
            public string Iban { get; set; }
        }

        private sealed class KontoViewModel : ListeItemControlViewModelBase<Konto>
        {
            private string _Iban;

            public KontoViewModel(IServiceLocator serviceLocator) : base(serviceLocator)
            {
                // IsNotEmptyValidate also rejects whitespace: the last test sets " " and expects
                // the required-field error.
                AddValidationRule(() => Iban, IsNotEmptyValidate);
            }

            public string Iban
            {
                get { return _Iban; }
                set
                {
                    // Assigning the current value again does nothing at all: no notification, no
                    // validation and no dirty flag.
                    if (_Iban != value)
                    {
                        _Iban = value;
                        RaisePropertyChanged(() => Iban);
                        // Blocks until validation is finished, so HasErrors and GetErrors are
                        // already current when the setter returns; the tests read them on the very
                        // next line.
                        ValidateAsync(value, "Iban").Wait();
                        IsDirty = true;
                    }
                }
            }

            /// <summary>
            /// The base call stores the poco. Copying Iban through the setter marks the item dirty,
            /// so IsDirty is reset afterwards; without the reset a freshly loaded list would
            /// already count as changed.
            /// </summary>
            public override void Initialize(Konto poco)
            {
                base.Initialize(poco);
                Iban = Poco.Iban;
                IsDirty = false;
            }

            public override void UpdatePoco()
            {
                // Writes into the same poco instance, which is why GetUpdatetPocos hands back the
                // original objects.
                Poco.Iban = Iban;
            }
        }

        private sealed class KontenViewModel : ListeControlViewModelBase<Konto>
        {
            /// <summary>
            /// The factory receives the locator the list was built with.
            /// </summary>
            public KontenViewModel(IServiceLocator serviceLocator) : base(serviceLocator, sl => new KontoViewModel(sl))
            {
                // Sets the text of the delete confirmation; the caption "Löschen" that the test
                // expects is not set here.
                DeleteListeItemMessage = "Konto löschen?";
            }
        }

        [Fact]
        public void EditingAnItemMakesTheListDirtyAndUpdatesItsPoco()
        {
            var konten = new KontenViewModel(new Host().Locator);
            var pocos = new List<Konto> { new Konto { Iban = "DE01" }, new Konto { Iban = "DE02" } };
            konten.Initialize(pocos);
            Assert.Equal(2, konten.ListeItems.Count);
            Assert.False(konten.IsDirty);

            ((KontoViewModel)konten.ListeItems[1]).Iban = "DE03";

            // Editing the second item marks the whole list dirty, and the updated pocos keep both
            // the list's order and their identity.
            Assert.True(konten.IsDirty);
            Assert.Equal(new[] { "DE01", "DE03" }, konten.GetUpdatetPocos().Select(p => p.Iban));
            Assert.Same(pocos[1], konten.GetUpdatetPocos()[1]);
        }

        [Fact]
        public void DeleteAsksAndRemovesTheSelectedItem()
        {
            var host = new Host();
            var konten = new KontenViewModel(host.Locator);
            var pocos = new List<Konto> { new Konto { Iban = "DE01" }, new Konto { Iban = "DE02" } };
            konten.Initialize(pocos);
            Konto deleted = null;
            konten.ListeItemDeleted += (s, e) => deleted = e.Poco;
            konten.SelectedItem = konten.ListeItems[0];

            // The handler answers No, so both items stay in the list.
            host.ViewManager.MessageBoxHandler = (text, caption, buttons) => DialogResult.No;
            konten.DeleteCommand.Execute(null);
            Assert.Equal(2, konten.ListeItems.Count);

            // The handler answers Yes, so the selected item is removed and ListeItemDeleted
            // reports its poco.
            host.ViewManager.MessageBoxHandler = (text, caption, buttons) => DialogResult.Yes;
            konten.DeleteCommand.Execute(null);

            Assert.Same(pocos[0], deleted);
            Assert.Equal("DE02", Assert.Single(konten.ListeItems).Poco.Iban);
            // Messages records each box as (text, caption, buttons, image), so Item1 is the text
            // and Item2 the caption.
            Assert.Equal("Löschen", host.ViewManager.Messages.Last().Item2);
            Assert.Equal("Konto löschen?", host.ViewManager.Messages.Last().Item1);
        }

        [Fact]
        public void ReadOnlyListOffersNoEditing()
        {
            var konten = new KontenViewModel(new Host().Locator);
            konten.Initialize(new List<Konto> { new Konto { Iban = "DE01" } });
            konten.SelectedItem = konten.ListeItems[0];

            // The flag reaches the existing items, and delete, add and copy cannot execute even
            // with an item selected.
            konten.IsReadOnly = true;

            Assert.True(konten.ListeItems[0].IsReadOnly);
            Assert.False(konten.DeleteCommand.CanExecute(null));
            Assert.False(konten.AddNewItemCommand.CanExecute(null));
            Assert.False(konten.CopyCommand.CanExecute(null));
        }

        [Fact]
        public void AnEmptyRequiredFieldIsAnError()
        {
            var konten = new KontenViewModel(new Host().Locator);
            konten.Initialize(new List<Konto> { new Konto { Iban = "DE01" } });
            var konto = (KontoViewModel)konten.ListeItems[0];
            Assert.False(konten.HasErrors);

            konto.Iban = " ";

            // An error on one item is reported by the list as well.
            Assert.True(konten.HasErrors);
            object error = konto.GetErrors("Iban").Cast<object>().Single();
            Assert.Equal("Dies ist ein Pflichtfeld.", error.GetType().GetProperty("Text").GetValue(error, null));

            konto.Iban = "DE09";

            Assert.False(konto.HasErrors);
        }
    }
}
