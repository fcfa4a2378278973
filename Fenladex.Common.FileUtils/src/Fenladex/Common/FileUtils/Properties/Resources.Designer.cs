namespace Fenladex.Common.FileUtils.Properties {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal Resources() {
        }
        
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("Fenladex.Common.FileUtils.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }
        
        internal static global::System.Globalization.CultureInfo Culture {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }
        
        internal static string alreadyExistsText {
            get { return ResourceManager.GetString("alreadyExistsText", resourceCulture); }
        }
        
        internal static string errorWebDavQuery {
            get { return ResourceManager.GetString("errorWebDavQuery", resourceCulture); }
        }
        
        internal static string errorWebDavVerb {
            get { return ResourceManager.GetString("errorWebDavVerb", resourceCulture); }
        }
        
        internal static string httpStatusDialogTextFormatRetrieve {
            get { return ResourceManager.GetString("httpStatusDialogTextFormatRetrieve", resourceCulture); }
        }
        
        internal static string httpStatusDialogTextFormatSave {
            get { return ResourceManager.GetString("httpStatusDialogTextFormatSave", resourceCulture); }
        }
        
        internal static string invalidFunctionTypeRequested {
            get { return ResourceManager.GetString("invalidFunctionTypeRequested", resourceCulture); }
        }
        
        internal static string missingFilePath {
            get { return ResourceManager.GetString("missingFilePath", resourceCulture); }
        }
        
        internal static string missingFileText {
            get { return ResourceManager.GetString("missingFileText", resourceCulture); }
        }
        
        internal static string missingFunctionRequestNode {
            get { return ResourceManager.GetString("missingFunctionRequestNode", resourceCulture); }
        }
        
        internal static string retrieveText {
            get { return ResourceManager.GetString("retrieveText", resourceCulture); }
        }
        
        internal static string saveAsText {
            get { return ResourceManager.GetString("saveAsText", resourceCulture); }
        }
        
        internal static string saveButtonText {
            get { return ResourceManager.GetString("saveButtonText", resourceCulture); }
        }
        
        internal static string saveText {
            get { return ResourceManager.GetString("saveText", resourceCulture); }
        }
    }
}
