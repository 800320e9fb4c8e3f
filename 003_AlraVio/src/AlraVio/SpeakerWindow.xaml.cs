using System;
using System.Windows;
using System.Windows.Controls;
using System.Collections.ObjectModel;

namespace Alravio
{

    /// <summary>
    /// Interaction logic for SpeakerWindow.xaml
    /// </summary>
    public partial class SpeakerWindow : Window
    {
        /// <summary>
        /// reference to this window.
        /// </summary>
        private SpeakerWindow speakerWindow;
        /// <summary>
        /// holds the voice formatting.
        /// </summary>
        public static VoiceFormat VoiceFormat = VoiceFormat.English;

        /// <summary>
        /// the constructor
        /// </summary>
        public SpeakerWindow()
        {
            InitializeComponent();
            speakerWindow = this;
            Background = Dye.ToolbarBackColor;
            Closed += SpeakerWindow_Closed;
            // Setting the slider raises SliderSpeed_ValueChanged only if the value changes, which
            // also writes the rate and the speed setting.
            SliderSpeed.Value = Speaker.speaker.Rate;
            TextBlockNarratorLanguage.Text = Speaker.speaker.Voice.Culture.Name + " " + Speaker.speaker.Voice.Name;

            // Any format other than English checks the German button.
            if (Speaker.VoiceFormat == VoiceFormat.English)
            {
                RadioButtonFormatEN.IsChecked = true;
            }
            else
            {
                RadioButtonFormatDE.IsChecked = true;
            }
        }

        private void SpeakerWindow_Closed(object sender, EventArgs e)
        {
            EVH.sw = null;
        }

        /// <summary>
        /// event handler for the speed slider. sets the speed of the speaker.
        /// </summary>
        private void SliderSpeed_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // The cast truncates toward zero, e.g. 3.7 gives 3 and -3.7 gives -3; the slider range
            // -10 to 10 matches the synthesizer's rate range.
            int i = (int)e.NewValue;
            Speaker.speaker.Rate = i;
            TextBlockSliderValue.Text = i.ToString();
            // Only the in-memory setting changes; nothing in this method saves it.
            NorbeNo.Properties.Settings.Default.NarratorSpeed = i;
        }

        /// <summary>
        /// event handler for the close button
        /// </summary>
        private void ButtonClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// event handler for the voice style selection
        /// </summary>
        public static void MenuVoice_Click(object sender, RoutedEventArgs e)
        {
            System.Speech.Synthesis.VoiceInfo vi = (sender as MenuItemSpeakerVoise).voice;
            Speaker.speaker.SelectVoice(vi.Name);
            NorbeNo.Properties.Settings.Default.VoiceName = vi.Name;
            NorbeNo.Properties.Settings.Default.VoiceCulture = vi.Culture.Name;
            // Uses the window stored by InitVoiceMenu, which always runs before any voice item
            // exists.
            Speaker.speakerWindow.TextBlockNarratorLanguage.Text = vi.Culture.Name + " " + vi.Name;
            // Keeps the first two characters of the tag, e.g. "en-US" gives "en" and "de-DE" gives
            // "de".
            Speaker.VoiceLanguarge = vi.Culture.IetfLanguageTag.Substring(0, 2);
            NorbeNo.Properties.Settings.Default.VoiceLanguage = Speaker.VoiceLanguarge;
        }

        /// <summary>
        /// event handler for the English Voice
        /// </summary>
        private void RadioButtonFormatEN_Click(object sender, RoutedEventArgs e)
        {
            VoiceFormat = Alravio.VoiceFormat.English;
            // CultureFormat 0 stands for English and 1 for Deutsch, in enum order.
            NorbeNo.Properties.Settings.Default.CultureFormat = 0;
            Speaker.VoiceFormat = Alravio.VoiceFormat.English;
        }

        private void RadioButtonFormatDE_Click(object sender, RoutedEventArgs e)
        {
            VoiceFormat = Alravio.VoiceFormat.Deutsch;
            NorbeNo.Properties.Settings.Default.CultureFormat = 1;
            Speaker.VoiceFormat = Alravio.VoiceFormat.Deutsch;
        }
    }

    /// <summary>
    /// a static class representing the speaker services
    /// </summary>
    static class Speaker
    {
        /// <summary>
        /// the speaker instance
        /// </summary>
        public static System.Speech.Synthesis.SpeechSynthesizer speaker = new System.Speech.Synthesis.SpeechSynthesizer();
        /// <summary>
        /// holds the voice formatting.
        /// </summary>
        public static VoiceFormat VoiceFormat = VoiceFormat.English;
        /// <summary>
        /// holds the voice language.
        /// </summary>
        public static string VoiceLanguarge = "en";
        /// <summary>
        /// cache for the SpeakerWindow
        /// </summary>
        public static SpeakerWindow speakerWindow = null;


        /// <summary>
        /// Say something aynchronous
        /// </summary>
        public static void Say(String text)
        {
            // Returns at once and queues the text; SyncSay blocks until speech ends.
            speaker.SpeakAsync(text);
        }

        /// <summary>
        /// Say something synchronous
        /// </summary>
        public static void SyncSay(String text)
        {
            speaker.Speak(text);
        }

        /// <summary>
        /// initiate the voice selection menu
        /// </summary>
        public static void InitVoiceMenu(SpeakerWindow sw)
        {
            // Items are appended, so two calls for one window list every voice twice.
            speakerWindow = sw;
            ReadOnlyCollection<System.Speech.Synthesis.InstalledVoice> instVoices = speaker.GetInstalledVoices();
            foreach (System.Speech.Synthesis.InstalledVoice iv in instVoices)
            {
                System.Speech.Synthesis.VoiceInfo vi = iv.VoiceInfo;
                MenuItemSpeakerVoise mi = new MenuItemSpeakerVoise(vi);
                sw.MenuVoice.Items.Add(mi);
                mi.Click += new RoutedEventHandler(SpeakerWindow.MenuVoice_Click);
            }
        }
    }

    /// <summary>
    /// a menu item for the voice menu
    /// </summary>
    public class MenuItemSpeakerVoise : MenuItem
    {
        public System.Speech.Synthesis.VoiceInfo voice;

        /// <summary>
        /// constructor
        /// </summary>
        public MenuItemSpeakerVoise(System.Speech.Synthesis.VoiceInfo vi)
        {
            voice = vi;
            Header = vi.Culture.Name + " " + vi.Name;
        }
    }
}
