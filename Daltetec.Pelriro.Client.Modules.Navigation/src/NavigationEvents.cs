using System;
using System.ComponentModel;
using Microsoft.Practices.Composite.Presentation.Events;
using Daltetec.Framework.Shared.Core.BusinessEntities.Navigation;

namespace Daltetec.Pelriro.Client.Modules.Navigation
{
    /// <summary>Die Ordnerstruktur des Mandantenfensters wurde (neu) aufgebaut.</summary>
    public class FolderStructureChangedEvent : CompositePresentationEvent<ICompany>
    {
    }

    /// <summary>Die Ordnerstruktur des Mandantenfensters wurde zum ersten Mal aufgebaut.</summary>
    public class FolderStructureInitializedEvent : CompositePresentationEvent<ICompany>
    {
    }

    /// <summary>Die Auswahl der Jahre hat sich geändert.</summary>
    public class SelectedYearChangedEvent : CompositePresentationEvent<EventArgs>
    {
    }

    /// <summary>Ein Dokument des Mandanten wurde geschlossen.</summary>
    public class DocumentClosedEvent : CompositePresentationEvent<CompanyDocumentPair>
    {
    }

    /// <summary>Das Mandantenfenster wird geschlossen (abbrechbar).</summary>
    public class NavigationWindowClosingEvent : CompositePresentationEvent<CancelEventArgs>
    {
    }

    /// <summary>Das Mandantenfenster ist geschlossen.</summary>
    public class NavigationWindowClosedEvent : CompositePresentationEvent<EventArgs>
    {
    }
}
