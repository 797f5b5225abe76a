namespace Daltetec.Pelriro.Client.Modules.Allgemein.CompanyTemplateSelection {
    /// <summary>
    ///   Eine stark typisierte Ressourcenklasse zum Suchen von lokalisierten Zeichenfolgen usw.
    /// </summary>
    // Diese Klasse wurde von der StronglyTypedResourceBuilder automatisch generiert
    // -Klasse über ein Tool wie ResGen oder Visual Studio automatisch generiert.
    // Um einen Member hinzuzufügen oder zu entfernen, bearbeiten Sie die ResX-Datei und führen Sie dann ResGen
    // mit der /str-Option erneut aus, oder Sie erstellen Ihr VS-Projekt neu.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class CompanyTemplateSelectionResource {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal CompanyTemplateSelectionResource() {
        }
        
        /// <summary>
        ///   Gibt die zwischengespeicherte ResourceManager-Instanz zurück, die von dieser Klasse verwendet wird.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Daltetec.Pelriro.Client.Modules.Allgemein.CompanyTemplateSelection.CompanyTemplateSelectionResource", typeof(CompanyTemplateSelectionResource).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Überschreibt die CurrentUICulture-Eigenschaft des aktuellen Threads für alle
        ///   Ressourcenzuordnungen, die diese stark typisierte Ressourcenklasse verwenden.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        public static string CompanyTemplateType_Company_Deleted_Text {
            get {
                return ResourceManager.GetString("CompanyTemplateType_Company_Deleted_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Firma Muster gelöscht.
        /// </summary>
        public static string CompanyTemplateType_Company_DeletedMuster_Text {
            get {
                return ResourceManager.GetString("CompanyTemplateType_Company_DeletedMuster_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Muster Firma.
        /// </summary>
        public static string CompanyTemplateType_Company_Muster_Text {
            get {
                return ResourceManager.GetString("CompanyTemplateType_Company_Muster_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Firma original.
        /// </summary>
        public static string CompanyTemplateType_Company_Original_Text {
            get {
                return ResourceManager.GetString("CompanyTemplateType_Company_Original_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die benutzerdefinierter z.B. Firma.
        /// </summary>
        public static string CompanyTemplateType_Company_UserDefined_Text {
            get {
                return ResourceManager.GetString("CompanyTemplateType_Company_UserDefined_Text", resourceCulture);
            }
        }
        
        public static string CompanyTemplateType_Office_Deleted_Text {
            get {
                return ResourceManager.GetString("CompanyTemplateType_Office_Deleted_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Büro Muster gelöscht.
        /// </summary>
        public static string CompanyTemplateType_Office_DeletedMuster_Text {
            get {
                return ResourceManager.GetString("CompanyTemplateType_Office_DeletedMuster_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Muster Büro.
        /// </summary>
        public static string CompanyTemplateType_Office_Muster_Text {
            get {
                return ResourceManager.GetString("CompanyTemplateType_Office_Muster_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Büro original.
        /// </summary>
        public static string CompanyTemplateType_Office_Original_Text {
            get {
                return ResourceManager.GetString("CompanyTemplateType_Office_Original_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die benutzerdefinierter z.B. Büro.
        /// </summary>
        public static string CompanyTemplateType_Office_UserDefined_Text {
            get {
                return ResourceManager.GetString("CompanyTemplateType_Office_UserDefined_Text", resourceCulture);
            }
        }
    }
}
