// Stand-in for the archive connector (SBA.ArchiveConnector: MakeConnector, Connector). The archive
// program "Scannen - Buchen - Archivieren" is not installed here, so its modules answer no; the record
// viewer component works (see RecordViewer.cs).
using SBA.RecordViewer;

namespace SBA.ArchiveConnector
{
    public static class MakeConnector
    {
        public enum ConnectorType
        {
            Archive,
            RecordViewer
        }

        public static Connector Connector(bool showMessages)
        {
            return new Connector(ConnectorType.Archive);
        }

        public static Connector Connector(ConnectorType type)
        {
            return new Connector(type);
        }
    }

    public class Connector
    {
        public enum SBAModul
        {
            Scannen,
            Buchen,
            Archivieren
        }

        private readonly MakeConnector.ConnectorType _Type;

        internal Connector(MakeConnector.ConnectorType type)
        {
            _Type = type;
        }

        public bool IsInstalled(SBAModul modul)
        {
            return false;
        }

        public bool IsLicenced(SBAModul modul)
        {
            return false;
        }

        public bool IsVersionOk(SBAModul modul)
        {
            return false;
        }

        public IRecordViewer GetRecordViewer()
        {
            return _Type == MakeConnector.ConnectorType.RecordViewer ? new RecordViewerControl() : null;
        }
    }
}
