using System;

namespace Daltetec.Framework.Shared.Core.BusinessEntities.Navigation
{
    [Serializable]
    public class CompanyStructureNameTemplatePoco
    {
        public Guid Id { get; set; }

        /// <summary>Der Name der Vorlage.</summary>
        public string Text { get; set; }

        /// <summary>Ob die Vorlage für eine Firma oder ein Büro ist.</summary>
        public CompanyTemplateType Aktentyp { get; set; }

        /// <summary>0: vom Benutzer angelegt, 3: Mustervorlage, sonst: mitgeliefert.</summary>
        public int Original { get; set; }

        /// <summary>Ungleich 0: gelöscht.</summary>
        public int DeleteFlag { get; set; }

        /// <summary>Schlüssel und Ressourcendatei des Titels einer mitgelieferten Vorlage (leer: Text).</summary>
        public string ResxKeyTitle { get; set; }

        public string ResxBaseKeyTitle { get; set; }

        /// <summary>Ob die Vorlage einem Mandanten zugeordnet ist.</summary>
        public bool IsAssigned { get; set; }

        public bool IsOldTemplate { get; set; }
    }
}
