/*
 * Supplies the list of contact persons (AnsprechpartnerPoco) to the shared list base class, which
 * builds each row's editor through the factory passed to the base constructor. Its own logic is
 * GetClonedPoco, which returns a new poco built from CopiedPoco that keeps only some of its
 * values.
 */
using System.Collections.Generic;
using Microsoft.Practices.ServiceLocation;
using Daltetec.Framework.Client.Core.Infrastructure;
using Daltetec.Pelriro.Shared.Core.Allgemein;

namespace Daltetec.Pelriro.Client.Modules.Allgemein.Ansprechpartner
{
    public class AnsprechspartnerListeViewModel : ListeControlViewModelBase<AnsprechpartnerPoco>
    {
        /// <summary>
        /// The factory ignores its item argument. Each call yields a new AnsprechspartnerViewModel
        /// that shares this service locator and on which Initialize has not yet run.
        /// </summary>
        public AnsprechspartnerListeViewModel(IServiceLocator serviceLocator)
            : base(serviceLocator, (item) => { return new AnsprechspartnerViewModel(serviceLocator); })
        {
            DeleteListeItemMessage = LocalizedResourceProvider.GetResourceString<AllgemeinResources>("DeleteAnsprechspartnerDialog_Message");
        }

        protected override AnsprechpartnerPoco GetClonedPoco()
        {
            // Only the gender, first name, last name and standard flag are carried over. Every
            // other field of Person and Personalie starts at its default, and because these are
            // new objects the clone shares none of them with CopiedPoco.
            var clonedPoco = new AnsprechpartnerPoco()
            {
                Person = new PersonPoco() { diGeschlecht = CopiedPoco.Person.diGeschlecht },
                Personalie = new PersonaliePoco() { Pl_Vorname = CopiedPoco.Personalie.Pl_Vorname, Pl_Name = CopiedPoco.Personalie.Pl_Name },
                IsStandartAnsprechspartner = CopiedPoco.IsStandartAnsprechspartner,
                PersonKommunikations = new List<PersonKommunikationPoco>()
            };

            // Each communication entry is rebuilt as new objects that hold just Kom_Mitt_Id and
            // Km_Nummer, so a source with two entries gives two fresh entries in the same order.
            foreach (var kommunikation in CopiedPoco.PersonKommunikations)
            {
                // Die anderen Properties müssen und können zurückgesetzt werden!!!!
                clonedPoco.PersonKommunikations.Add(new PersonKommunikationPoco() { Kommunikation = new KommunikationPoco() { Kom_Mitt_Id = kommunikation.Kommunikation.Kom_Mitt_Id, Km_Nummer = kommunikation.Kommunikation.Km_Nummer } });
            }

            return clonedPoco;
        }
    }
}
