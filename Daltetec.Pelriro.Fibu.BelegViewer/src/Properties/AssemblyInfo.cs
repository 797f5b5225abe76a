using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Daltetec.Pelriro.Fibu.BelegViewer.Tests")]
