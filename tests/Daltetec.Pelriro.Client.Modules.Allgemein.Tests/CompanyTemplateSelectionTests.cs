using System.Collections.Generic;
using System.Linq;
using Microsoft.Practices.Unity;
using Moq;
using Xunit;
using Daltetec.Framework.Client.Core.Infrastructure;
using Daltetec.Framework.Client.Core.Infrastructure.ClientModelCachesInterfaces;
using Daltetec.Framework.Shared.Core.BusinessEntities.Navigation;
using Daltetec.Pelriro.Client.Core.Infrastructure.CompanyTemplateSelection;
using Daltetec.Pelriro.Client.Modules.Allgemein.CompanyTemplateSelection;

namespace Daltetec.Pelriro.Client.Modules.Allgemein.Tests
{
    public class CompanyTemplateSelectionTests
    {
        [Fact]
        public void Templates_AreGroupedMarkedAndCreatedRemovedRestoredOnTheServer()
        {
            ClientDomain.Run(() =>
            {
                List<CompanyStructureNameTemplatePoco> serverTemplates = Host.Current.Server.Data.List<CompanyStructureNameTemplatePoco>("CompanyTemplates");
                var company = new Mock<ICompany>();
                // The first seeded template becomes the company's assigned one, which is why only
                // the first entry is expected to carry IsAssign.
                company.Setup(c => c.CompanyTemplateId).Returns(serverTemplates[0].Id);
                var navigation = new Mock<INavigationCmc>();
                navigation.Setup(n => n.CurrentCompany).Returns(company.Object);
                Host.Current.Container.RegisterInstance(navigation.Object);

                var auswahl = (CompanyTemplateSelectionViewModel)Host.Current.Container.Resolve<IViewModel>(AllgemeinViewNames.CompanyTemplateSelection);
                // Only the first three server templates are handed in as the setup parameter; the
                // three grouping names checked next follow their order.
                auswahl.SetupParameter = serverTemplates.Take(3).ToList();
                auswahl.SetupAsync().Wait();
                Assert.Equal(new[] { "Firma original", "Büro original", "Muster Firma" }, auswahl.CompanyTemplates.Select(t => t.GroupingName));
                Assert.Equal(new[] { true, false, false }, auswahl.CompanyTemplates.Select(t => t.IsAssign));

                ICompanyTemplateViewModel neu = auswahl.CreateAndAddCompanyTemplate(auswahl.CompanyTemplates[2], "Meine GmbH", false);
                Assert.Same(neu, auswahl.SelectedCompanyTemplate);
                Assert.Equal("benutzerdefinierter z.B. Firma", neu.GroupingName);
                Assert.Contains(serverTemplates, t => t.Id == neu.Id && t.Text == "Meine GmbH");
                Assert.Same(neu, auswahl.Find(t => t.Title == "Meine GmbH"));

                auswahl.RemoveCompanyTemplate(neu);
                Assert.Equal("Firma gelöscht", auswahl.GetCompanyTemplate(neu.Id).GroupingName);
                auswahl.RestoreCompanyTemplate(neu);
                Assert.Equal("benutzerdefinierter z.B. Firma", neu.GroupingName);
                // With the extra true argument the template is removed outright rather than marked
                // deleted, so the count falls back to the three that were set up.
                auswahl.RemoveCompanyTemplate(neu, true);
                Assert.Equal(3, auswahl.CompanyTemplates.Count);

                // Cancelling the second entry drops it from the list, leaving the first and third
                // grouping names.
                auswahl.CancelCompanyTemplate(auswahl.CompanyTemplates[1]);
                Assert.Equal(new[] { "Firma original", "Muster Firma" }, auswahl.CompanyTemplates.Select(t => t.GroupingName));
            });
        }
    }
}
