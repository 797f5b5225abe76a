namespace Daltetec.Pelriro.Client.Modules.Allgemein {
    /// <summary>
    ///   Die gemeinsamen Texte des Moduls (AllgemeinResources.resx); die ViewModels lesen sie über
    ///   den ILocalizedResourceProvider mit typeof(AllgemeinResources).FullName als Namen der Ressourcendatei.
    /// </summary>
    public class AllgemeinResources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal AllgemeinResources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Daltetec.Pelriro.Client.Modules.Allgemein.AllgemeinResources", typeof(AllgemeinResources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
    }
}
