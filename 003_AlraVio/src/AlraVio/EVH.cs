/*
 * Registers a Narrator routed command on the application window and opens a narrator settings
 * window when it runs. Constructing EVH stores the main window and adds the command binding.
 * CanExecute allows the command only while sw holds no SpeakerWindow. Execute creates one, centres
 * it over Global.window, fills its voice menu and shows it.
 */
using System.Windows;
using System.Windows.Automation;
using System.Windows.Automation.Provider;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

using Microsoft.Win32;
using Winforms = System.Windows.Forms;



using AldeTia;
using RCPanel;
using EvbeTra;

namespace Alravio
{
    public class EVH
    {
        /// <summary>
        /// Static, so every construction replaces the window stored by the previous one.
        /// </summary>
        public static MainWindow MW;

        public EVH(MainWindow mw)
        {
            MW = mw;

            InitCommandNarratorSettings();
        }

        public static RoutedUICommand CommandNarratorSettings = new RoutedUICommand("Narrator", "Narrator", typeof(SpeakerWindow));
        #region InitCommandNarratorSettings
        /// <summary>
        /// Global.window must already exist. Adding the binding to its CommandBindings lets the
        /// command be raised from any element inside that window.
        /// </summary>
        private static void InitCommandNarratorSettings()
        {
            bindingNarratorSettings = new CommandBinding(CommandNarratorSettings);
            bindingNarratorSettings.CanExecute += new CanExecuteRoutedEventHandler(CommandNarratorSettings_CanExecute);
            bindingNarratorSettings.Executed += new ExecutedRoutedEventHandler(CommandNarratorSettings_Execute);

            Global.window.CommandBindings.Add(bindingNarratorSettings);
        }
        #endregion
        #region CommandNarratorSettings
        public static SpeakerWindow sw = null;

        public static void CommandNarratorSettings_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // While sw holds a window the command is disabled, which keeps a second narrator
            // window from being opened.
            e.CanExecute = sw == null;
        }
        public static void CommandNarratorSettings_Execute(object sender, ExecutedRoutedEventArgs e)
        {
            sw = new SpeakerWindow();
            sw.Owner = Global.window;
            sw.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            Speaker.InitVoiceMenu(sw);
            sw.Show();
        }
        public static CommandBinding bindingNarratorSettings;
        #endregion
    }
}
