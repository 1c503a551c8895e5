#pragma warning disable 1591

namespace NetRE.My {
    /// <summary>
    ///  Settings component interface.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "17.13.0.0")]
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    internal sealed class MySettings : global::System.Configuration.ApplicationSettingsBase {
        
        private static MySettings defaultInstance = ((MySettings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new MySettings())));
        
        /// <summary>
        /// Provides access to the default instance of the MySettings settings class.
        /// </summary>
        public static MySettings Default {
            get {
                return defaultInstance;
            }
        }
    }
}
