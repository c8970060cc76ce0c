namespace _ixvivex.Tauro.Properties {
    /// <summary>
    ///   Uma classe de recurso de tipo de alta segurança, para pesquisar cadeias de caracteres localizadas etc.
    /// </summary>
    // Essa classe foi gerada automaticamente pela classe StronglyTypedResourceBuilder
    // através de uma ferramenta como ResGen ou Visual Studio.
    // Para adicionar ou remover um associado, edite o arquivo .ResX e execute ResGen novamente
    // com a opção /str do comando, ou recrie o projeto do VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   Retorna a instância de ResourceManager armazenada em cache usada por essa classe.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("_ixvivex.Tauro.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Substitui a propriedade CurrentUICulture do thread atual para todas as
        ///   pesquisas de recursos que usam essa classe de recurso de tipo de alta segurança.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        internal static byte[] Aspose_OCR {
            get {
                object obj = ResourceManager.GetObject("Aspose_OCR", resourceCulture);
                return ((byte[])(obj));
            }
        }

        internal static byte[] Aspose_Pdf {
            get {
                object obj = ResourceManager.GetObject("Aspose_Pdf", resourceCulture);
                return ((byte[])(obj));
            }
        }

        internal static byte[] Aspose_Words {
            get {
                object obj = ResourceManager.GetObject("Aspose_Words", resourceCulture);
                return ((byte[])(obj));
            }
        }

        internal static System.Drawing.Bitmap WCCam_24 {
            get {
                object obj = ResourceManager.GetObject("WCCam_24", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap WCCameraNormal_24 {
            get {
                object obj = ResourceManager.GetObject("WCCameraNormal_24", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Warning_48 {
            get {
                object obj = ResourceManager.GetObject("Warning_48", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap bgEnquete {
            get {
                object obj = ResourceManager.GetObject("bgEnquete", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap icoClipboard {
            get {
                object obj = ResourceManager.GetObject("icoClipboard", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap icoComputerClient {
            get {
                object obj = ResourceManager.GetObject("icoComputerClient", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap icoComputerServer {
            get {
                object obj = ResourceManager.GetObject("icoComputerServer", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap icoConnectionError {
            get {
                object obj = ResourceManager.GetObject("icoConnectionError", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap icoDataGridView {
            get {
                object obj = ResourceManager.GetObject("icoDataGridView", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap icoSqlServer {
            get {
                object obj = ResourceManager.GetObject("icoSqlServer", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap icoSqlServerModulo {
            get {
                object obj = ResourceManager.GetObject("icoSqlServerModulo", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap icoSqlServerTable {
            get {
                object obj = ResourceManager.GetObject("icoSqlServerTable", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap icoFolderSqlServer {
            get {
                object obj = ResourceManager.GetObject("icoFolderSqlServer", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap icoPrimaryKey {
            get {
                object obj = ResourceManager.GetObject("icoPrimaryKey", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap icoFilter {
            get {
                object obj = ResourceManager.GetObject("icoFilter", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap icoRefresh {
            get {
                object obj = ResourceManager.GetObject("icoRefresh", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap icoSaveFile {
            get {
                object obj = ResourceManager.GetObject("icoSaveFile", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap DocGrid_imageList {
            get {
                object obj = ResourceManager.GetObject("DocGrid_imageList", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap icoSmallPdf {
            get {
                object obj = ResourceManager.GetObject("icoSmallPdf", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap icoSqlServerImport {
            get {
                object obj = ResourceManager.GetObject("icoSqlServerImport", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap iconMinus {
            get {
                object obj = ResourceManager.GetObject("iconMinus", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap iconPlus {
            get {
                object obj = ResourceManager.GetObject("iconPlus", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap loader {
            get {
                object obj = ResourceManager.GetObject("loader", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap smallProgress {
            get {
                object obj = ResourceManager.GetObject("smallProgress", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static string MatrixLicenseKey {
            get {
                return ResourceManager.GetString("MatrixLicenseKey", resourceCulture);
            }
        }

        internal static string WebApi {
            get {
                return ResourceManager.GetString("WebApi", resourceCulture);
            }
        }
    }
}
