namespace Daltetec.Pelriro.Client.Modules.Allgemein {
    /// <summary>
    ///   Die gemeinsamen Texte des Moduls (AllgemeinResources.resx); die ViewModels lesen sie über
    ///   den ILocalizedResourceProvider mit typeof(AllgemeinResources).FullName als Namen der Ressourcendatei.
    /// </summary>
    public class AllgemeinResources {
        internal AllgemeinResources() {
        }
    }
}
