// Written for the build: the names the forms indexing output (IndexingOutputStrategy.cs) gives output items.
// IOutputItem stands in 015's PriraTor.WebApps.Administration.Pages.Forms, which that file does not import.
// ArtefactItem is 017's Pages/Forms/OutputItems/ArtefactItem.cs, left out there (its constructor takes a newer stored
// artefact item than 017 holds); the strategy reads only the members of the interface that class implements, so the
// name points at that interface.
global using IOutputItem = PriraTor.WebApps.Administration.Pages.Forms.IOutputItem;
global using ArtefactItem = PriraTor.WebApps.Administration.Pages.Forms.OutputItems.IArtefactOutputItem;
