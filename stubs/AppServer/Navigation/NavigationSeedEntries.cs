// Stand-in for the application server's database: the rows of the navigation sections of the data file
// (folder structure, filter groups, released documents, module names), as the services read them.
using System;
using Daltetec.Framework.Shared.Core.BusinessEntities.Navigation;

namespace AppServer.Navigation
{
    /// <summary>Ein Eintrag der Ordnerstruktur eines Mandanten; die Wurzel hat die leere Id.</summary>
    public class FolderStructureEntry
    {
        public Guid IdCompany { get; set; }
        public Guid Id { get; set; }
        public Guid IdParent { get; set; }
        public string Name { get; set; }
        public int Year { get; set; }
        public FolderStructureType Type { get; set; }
        public Guid IdTemplate { get; set; }
        public int OrderId { get; set; }
        public Guid IdFilterGroup { get; set; }
        public Guid IdRegister { get; set; }
        public ReleaseType ReleaseType { get; set; }
        public Guid LinkSourceId { get; set; }
        public string DocumentSettings { get; set; }
    }

    /// <summary>Eine Filtergruppe; IdCompany leer: eine Standardgruppe aller Mandanten.</summary>
    public class FilterGroupEntry
    {
        public Guid IdCompany { get; set; }
        public Guid Id { get; set; }
        public Guid IdDefaultRegister { get; set; }
        public string DisplayName { get; set; }
        public bool IsUserDefined { get; set; }
        public int OrderId { get; set; }
        public string ResxKeyTitle { get; set; }
        public string ResxNameTitle { get; set; }
        public string ResxKeyImage { get; set; }
        public string ResxNameImage { get; set; }
    }

    /// <summary>Eine Freigabe eines Eintrags bei einem Benutzer.</summary>
    public class ReleasedDocumentEntry
    {
        public Guid IdCompany { get; set; }
        public Guid IdFolderStructure { get; set; }
        public Guid Id { get; set; }
        public string UserName { get; set; }
        public string DisplayName { get; set; }
    }

    /// <summary>Das Modul einer Anwendung (Anwendungsnummer).</summary>
    public class ApplicationModuleEntry
    {
        public int ApplicationId { get; set; }
        public string ModuleName { get; set; }
    }
}
