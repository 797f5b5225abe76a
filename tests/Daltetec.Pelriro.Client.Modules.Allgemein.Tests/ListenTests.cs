using System.Collections.Generic;
using System.Linq;
using Microsoft.Practices.Unity;
using Xunit;
using Daltetec.Framework.Client.Core.Infrastructure;
using Daltetec.Pelriro.Client.Modules.Allgemein.Ansprechpartner;
using Daltetec.Pelriro.Client.Modules.Allgemein.Bank;
using Daltetec.Pelriro.Client.Modules.Allgemein.Kommunikation;
using Daltetec.Pelriro.Shared.Core.Allgemein;

namespace Daltetec.Pelriro.Client.Modules.Allgemein.Tests
{
    /// <summary>The list controls that other modules' editors embed: load pocos, edit rows, write the pocos back.</summary>
    public class ListenTests
    {
        /// <summary>
        /// Builds one contact person with a fixed name; diGeschlecht 2 is the value the first test
        /// expects to show as the salutation "Frau". The caller picks the default flag and the
        /// communications list, which may be null.
        /// </summary>
        private static AnsprechpartnerPoco Mueller(bool standard, List<PersonKommunikationPoco> kommunikationen)
        {
            return new AnsprechpartnerPoco
            {
                Person = new PersonPoco { diGeschlecht = 2 },
                Personalie = new PersonaliePoco { Pl_Vorname = "Anna", Pl_Name = "Müller" },
                IsStandartAnsprechspartner = standard,
                PersonKommunikations = kommunikationen
            };
        }

        [Fact]
        public void ContactPersons_EditedRowIsWrittenBackWithPhoneAndMail()
        {
            ClientDomain.Run(() =>
            {
                var liste = (AnsprechspartnerListeViewModel)Host.Current.Container.Resolve<IViewModel>(AllgemeinViewNames.Ansprechpartner);
                // Kom_Mitt_Id 1 is the medium the row shows as its phone number.
                var telefon = new PersonKommunikationPoco { Kommunikation = new KommunikationPoco { Kom_Mitt_Id = 1, Km_Nummer = "030 123" } };
                liste.Initialize(new List<AnsprechpartnerPoco> { Mueller(false, new List<PersonKommunikationPoco> { telefon }) });
                var zeile = (AnsprechspartnerViewModel)liste.ListeItems.Single();
                Assert.Equal("Frau", zeile.Anrede);
                Assert.Equal("030 123", zeile.Telefon);
                // Loading alone must not mark the list dirty; the first edit below does.
                Assert.False(liste.IsDirty);

                zeile.Email = "anna@example.org";
                Assert.True(liste.IsDirty);

                // Writing back keeps the existing phone entry first and appends the new mail
                // address as a second communication.
                AnsprechpartnerPoco poco = liste.GetUpdatetPocos().Single();
                Assert.Equal(new[] { "030 123", "anna@example.org" }, poco.PersonKommunikations.Select(k => k.Kommunikation.Km_Nummer));
                // The appended entry carries medium id 3, the id the communication test below also
                // shows as e-mail.
                Assert.Equal(3, poco.PersonKommunikations[1].Kommunikation.Kom_Mitt_Id);

                // a stored gender other than 1 or 2 has no entry: no salutation
                AnsprechpartnerPoco ohneGeschlecht = Mueller(false, null);
                ohneGeschlecht.Person.diGeschlecht = 0;
                // The same row view model is initialized again with another poco, and its
                // salutation must follow the new data instead of keeping the old one.
                zeile.Initialize(ohneGeschlecht);
                Assert.Null(zeile.Anrede);
            });
        }

        [Fact]
        public void ContactPerson_DefaultFlagIsKeptWhenTheContactHasNoCommunications()
        {
            ClientDomain.Run(() =>
            {
                var zeile = new AnsprechspartnerViewModel(Host.Current.Locator);
                // With a null communications list the default flag must survive both the load and
                // UpdatePoco.
                zeile.Initialize(Mueller(true, null));
                Assert.True(zeile.IsStandartAnsprechspartner);

                zeile.UpdatePoco();
                Assert.True(zeile.Poco.IsStandartAnsprechspartner);
            });
        }

        [Fact]
        public void ContactPersons_DeleteAsksWithTheContactTextAndPasteClonesTheCopiedRow()
        {
            ClientDomain.Run(() =>
            {
                var liste = (AnsprechspartnerListeViewModel)Host.Current.Container.Resolve<IViewModel>(AllgemeinViewNames.Ansprechpartner);
                liste.Initialize(new List<AnsprechpartnerPoco> { Mueller(false, new List<PersonKommunikationPoco>()) });
                liste.SelectedItem = liste.ListeItems.Single();
                // Copy then paste with the same row selected appends a clone at the end of the
                // list.
                liste.CopyCommand.Execute(null);
                liste.PasteCommand.Execute(null);
                var kopie = (AnsprechspartnerViewModel)liste.ListeItems.Last();
                Assert.Equal(2, liste.ListeItems.Count);
                Assert.Equal("Müller", kopie.Nachname);
                // Distinct pocos show that the clone does not share the original row's poco.
                Assert.NotSame(liste.ListeItems.First().Poco, kopie.Poco);

                liste.SelectedItem = kopie;
                // Delete shows a question first; the test's view manager records it in Messages,
                // and the count falling back to one shows the answer let the deletion go ahead.
                liste.DeleteCommand.Execute(null);
                Assert.Equal("Möchten Sie den Ansprechpartner wirklich löschen?", Host.Current.ViewManager.Messages.Last().Item1);
                Assert.Single(liste.ListeItems);
            });
        }

        [Fact]
        public void Communications_MediaComeFromTheServerAndPickTheLabels()
        {
            ClientDomain.Run(() =>
            {
                var liste = (KommunikationListeViewModel)Host.Current.Container.Resolve<IViewModel>(AllgemeinViewNames.Kommunikation);
                // Km_Hauptflag -1 loads as Hn true; once cleared it is written back as 0, as the
                // asserts below show.
                liste.Initialize(new List<KommunikationPoco> { new KommunikationPoco { Kom_Mitt_Id = 3, Km_Nummer = "info@example.org", Km_Hauptflag = -1 } });
                var zeile = (KommunikationViewModel)liste.ListeItems.Single();
                Assert.Equal(new[] { "Telefon", "Telefax", "E-Mail", "Internet", "Mobiltelefon" }, zeile.KommunikationsmittelItems.Select(m => m.Title));
                Assert.Equal("E-Mail", zeile.SelectedKommunikationsmittel.Title);
                Assert.Equal("E-Mail-Adresse:", zeile.NummerLabel);
                Assert.True(zeile.Hn);

                zeile.SelectedKommunikationsmittel = zeile.KommunikationsmittelItems.Single(m => m.Title == "Internet");
                zeile.Hn = false;
                Assert.Equal("Internetadresse:", zeile.NummerLabel);
                KommunikationPoco poco = liste.GetUpdatetPocos().Single();
                // Choosing the Internet entry writes medium id 4 into the poco, and the number
                // label follows the selection.
                Assert.Equal(4, poco.Kom_Mitt_Id);
                Assert.Equal(0, poco.Km_Hauptflag);
            });
        }

        [Fact]
        public void BankAccounts_EditedAccountIsWrittenBack()
        {
            ClientDomain.Run(() =>
            {
                var liste = (BankkontoListeViewModel)Host.Current.Container.Resolve<IViewModel>(AllgemeinViewNames.Bankkonto);
                var bank = new BankPoco { dcBezeichnung = "Stadtsparkasse Musterstadt", dcSWIFTCode = "MUSTDEM1XXX" };
                // Bk_VorzugKz -1 shows as the preferred account; the BIC is read through the
                // attached bank poco.
                liste.Initialize(new List<BankkontoPoco> { new BankkontoPoco { dcIBAN = "DE02100500000054540402", Bk_VorzugKz = -1, Bank = bank } });
                var konto = (BankkontoViewModel)liste.ListeItems.Single();
                Assert.True(konto.IsVorzugskonto);
                Assert.Equal("MUSTDEM1XXX", konto.BIC);

                konto.Inhaber = "Anna Müller";
                konto.IsVorzugskonto = false;
                BankkontoPoco poco = liste.GetUpdatetPocos().Single();
                Assert.Equal("Anna Müller", poco.Bk_Abw_Inhaber);
                Assert.Equal(0, poco.Bk_VorzugKz);
                // The bank poco comes back as the same instance that was passed in.
                Assert.Same(bank, poco.Bank);
            });
        }
    }
}
