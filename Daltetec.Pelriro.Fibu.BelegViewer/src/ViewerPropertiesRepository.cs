/*
 * Loads, saves and deletes the viewer settings, which are stored as XML per user, view mode and
 * client. When no record exists, defaults with one document and document-height zoom are returned,
 * which overrides the constructor's default zoom. Deleting also removes the stored form parameters
 * for the same user, view mode and client.
 */
using Daltetec.Pelriro.Utils.IO;

namespace Daltetec.Pelriro.Fibu.BelegViewer
{
    internal class ViewerPropertiesRepository
    {
        #region Transparente Nutzung von GenericXmlSerializer

        public ViewerProperties ReadProperties(int idUser, ViewMode viewMode, int idMandant)
        {
            string xml = DatabaseQuery.LoadBelegViewProperty(idUser, viewMode, idMandant);
            return string.IsNullOrEmpty(xml) ? SetDefaultValues() : GenericXmlSerializer.DeserializeFromString<ViewerProperties>(xml);
        }

        public void WriteProperties(int idUser, ViewMode viewMode, int idMandant, ViewerProperties properties)
        {
            DatabaseQuery.SaveBelegViewProperty(GenericXmlSerializer.SerializeToString(properties), idUser, viewMode, idMandant);
        }

        public void DeleteProperties(int idUser, ViewMode viewMode, int idMandant)
        {
            DatabaseQuery.DeleteBelegViewProperty(idUser, viewMode, idMandant);
            DatabaseQuery.DeleteFormParameter(idUser, viewMode, idMandant);
        }
        #endregion

        private ViewerProperties SetDefaultValues()
        {
            return new ViewerProperties()
            {
                AnzahlBelege = 1,
                Zoom = ZoomType.DocumentHeight
            };
        }
    }
}
