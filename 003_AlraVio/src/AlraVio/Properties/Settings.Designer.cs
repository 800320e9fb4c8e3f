using System.Configuration;

namespace NorbeNo.Properties {
    internal sealed class Settings {
        
        public Settings() {
        }

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        private void SettingChangingEventHandler(object sender, System.Configuration.SettingChangingEventArgs e) {
        }

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        private void SettingsSavingEventHandler(object sender, global::System.ComponentModel.CancelEventArgs e) {
        }
    }
}
