/*
 * Decides at startup which product level the calculator runs in, shows that on a welcome window,
 * and holds the key, trial and activation checks behind that decision. InitCalulatorStartPage runs
 * the checks through CheckValidation and the Register helpers, which write the result into the
 * shared Global.versionCtrl and Global.IsRegistered and read or update the Settings.Default values
 * for key, mail and trial state. The later text and visibility steps read those globals, so they
 * must run after the checks. The window is opened and closed through the static Self and
 * IsStartPageVisible pair, and closing it shows MainWindow.Self again. A few small extension
 * classes at the end carry per-box flags and colours.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Diagnostics;
using System.Data;
using System.Data.Odbc;
using System.Data.OleDb;
using System.Reflection;
using NorbeNo.Properties;
using System.Net;
using Microsoft.Win32;

namespace Alravio
{
    public partial class StartPage : Window
    {
        #region startpage

        /// <summary>
        /// Guard that stops ShowStartPage from creating a second window while one is open; it is
        /// cleared by HideStartPage and by the Closed handler.
        /// </summary>
        public static bool IsStartPageVisible = false;
        /// <summary>
        /// Hooks Closed before anything else, so the main window reappears however the page is
        /// closed.
        /// </summary>
        public StartPage()
        {
            InitializeComponent();
            this.Closed += new EventHandler(StartPage_Closed);
            this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
        }

        /// <summary>
        /// Runs on every close, including the one triggered by HideStartPage, so the main window is
        /// shown and recoloured in both paths.
        /// </summary>
        private void StartPage_Closed(object sender, EventArgs e)
        {
            if (MainWindow.Self != null)
            {
                MainWindow.Self.Show();
                MainWindow.Self.SetWindowColors();
            }
            // Self and the visibility flag are cleared only when this instance is the registered
            // one, so closing a stale window cannot reset the state of a newer page.
            if (StartPage.Self == this)
            {
                StartPage.Self = null;
                IsStartPageVisible = false;
            }
        }

        /// <summary>
        /// Static handle to the current start page; it is set by ShowStartPage and is null while no
        /// page is shown.
        /// </summary>
        public static StartPage Self
        {
            get;
            set;
        }

        public void InitStartPage()
        {
            InitCalulatorStartPage();
        }

        /// <summary>
        /// The licence checks come first because every UI step after them reads Global.versionCtrl
        /// and Global.IsRegistered.
        /// </summary>
        public void InitCalulatorStartPage()
        {
            if (!CheckValidation())
            {
                // With a subscription the stored mail and key are activated again online at each
                // start; the message and the return value are discarded.
                if (Settings.Default.Subscribe)
                {
                    string t = "";
                    Register.ActivateLicense(Settings.Default.RegisterMail, Settings.Default.RegisterKey, ref t);
                }

                // CalcValitation also fills components from the key's version field, so the bit
                // test below uses the value decoded from the stored key.
                int components = 0;
                if (Register.CalcValitation(Settings.Default.LicenseKey, ref components))
                {
                    // Plus requires all of the low 28 bits to be set. A subscription key, whose
                    // field CalcValitation rewrites to 1FFFFFFF, passes, because 0x1FFFFFFF &
                    // 0x0FFFFFFF is 0x0FFFFFFF.
                    if ((components & 0x0FFFFFFF) == 0x0FFFFFFF)
                    {
                        Global.versionCtrl = VersionsControl.Plus;
                    }
                    else
                    {
                        Global.versionCtrl = VersionsControl.Free;
                    }
                    Global.IsRegistered = true;
                }
                else
                {
                    string mail = Settings.Default.RegisterMail;
                    string key = Settings.Default.TrialCode;

                    // TrialTicks holds the moment of trial activation plus one day, as written by
                    // InitTrialMode.
                    long trialTicks = Settings.Default.TrialTicks;
                    long nowTicks = DateTime.Now.Ticks;

                    // The trial stays active only while that moment lies ahead and the stored
                    // trial code still matches the mail for yesterday, today or tomorrow.
                    if (nowTicks < trialTicks && Register.CheckTrialMode(mail, key))
                    {
                        // Trial mode still running
                        Global.versionCtrl = VersionsControl.Plus;
                    }
                    else
                    {
                        // This ORs the Free flag into the current value rather than replacing it.
                        Global.versionCtrl |= VersionsControl.Free;
                        // Trial mode expired
                    }
                    // Any stored mail counts as registered here, even without a valid key or
                    // running trial.
                    if (Settings.Default.RegisterMail != "")
                    {
                        Global.IsRegistered = true;
                    }
                }
            }
            else
            {
                Global.IsRegistered = true;
            }

            TBAppName.Text = "AlvaDex Calculator";
            TBVersion.Text = "Version: " + Global.version.ToString();
            TBCopyright.Text = Global.CopyRight;

            // ShowLicenseMessage can change versionCtrl and IsRegistered again, so the register
            // panel check below uses its outcome.
            ShowLicenseMessage();
            CheckVersion();

            if (!Global.IsRegistered)
            {
                ShowFreewareRegister();
            }
            else
            {
                TBRegisterTitle.Visibility = Visibility.Hidden;
                TBRegisterText.Visibility = Visibility.Hidden;
                BtnRegister.Visibility = Visibility.Hidden;
            }

            // This reads versionCtrl to decide whether the trial offer is shown.
            GotToCalculatorButton();

            // The news panel appears when news is enabled or the product runs exactly as Free.
            if (MainWindow.IsNewsEnabled || Global.versionCtrl == VersionsControl.Free)
            {
                ShowWebInfo();
            }

            // Make sure all used assemblies are loaded
            Assembly asm = Assembly.Load("AlraVio");
            asm = Assembly.Load("RCPanel");
            Number n = new Number();
        }

        /// <summary>
        /// This is the only path shown that creates the page. It builds the window, runs all checks
        /// and text setup, and only then shows it.
        /// </summary>
        public static void ShowStartPage()
        {
            if (IsStartPageVisible)
            {
                return;
            }
            StartPage.Self = new StartPage();
            StartPage.Self.InitStartPage();
            StartPage.Self.Show();
            IsStartPageVisible = true;
        }

        /// <summary>
        /// Close fires StartPage_Closed, which already clears Self and the flag; the two
        /// assignments after it repeat that reset.
        /// </summary>
        public static void HideStartPage()
        {
            StartPage.Self.Close();
            Self = null;
            IsStartPageVisible = false;
        }

        /// <summary>
        /// The label text follows the German or English region setting and starts hidden; it is
        /// shown only for a valid non-subscription key.
        /// </summary>
        private void ShowLicenseMessage()
        {
            TBLicense.Text = MainWindow.ToolTipRegion == "German" ? "Lizenz" : "License";
            TBLicense.Visibility = Visibility.Hidden;

            // Keys of five characters or fewer skip the mode check, and the labels keep their
            // defaults.
            if (Settings.Default.LicenseKey.Length > 5)
            {
                string msg = "";
                int licenseMode = 0;
                if (Register.GetLicenseMode(out msg, ref licenseMode))
                {
                    // Subscription keys show no remaining-days text, because a subscription has no
                    // fixed end in this display.
                    if (!Settings.Default.Subscribe)
                    {
                        TBLicense.Visibility = Visibility.Visible;
                        TBLicenseMode.Text = MainWindow.ToolTipRegion == "German" ? "Laufzeit noch: " + msg + " Tage\n" : "Remaining days: " + msg + "\n";
                    }
                }
                else
                {
                    // An invalid or expired key drops to Free but still counts as registered, so
                    // the email register panel is not offered.
                    TBLicenseMode.Text = MainWindow.ToolTipRegion == "German" ? "AlvaDex läuft im Freeware Modus\n" + msg : "AlvaDex is running in freeware mode\n" + msg;
                    Global.versionCtrl = VersionsControl.Free;
                    Global.IsRegistered = true;
                }
            }

            // A non-empty LK.name overwrites any mode text set above. Only without it is the
            // registered mail shown in the second label, and that label is hidden when no mail is
            // stored.
            if (LK.name != "")
            {
                TBLicenseMode.Text = MainWindow.ToolTipRegion == "German" ? "Registriert für:\n" + LK.name : "Registed for:\n" + LK.name;
            }
            else
            {
                if (Settings.Default.RegisterMail != "")
                {
                    TBLicenseMode2.Text = MainWindow.ToolTipRegion == "German" ? "Registrierte email:\n" : "Registed email:\n";
                    TBLicenseMode2.Text += Settings.Default.RegisterMail;
                }
                else
                {
                    TBLicenseMode2.Visibility = Visibility.Hidden;
                }
            }
        }

        private void CheckVersion()
        {
            // For product levels ordered below Compact, the update title, text and download button
            // are hidden.
            if (Global.versionCtrl < VersionsControl.Compact)
            {
                try
                {
                    string versionInternetFile = "https://www.vendor.example/download/version_calculator.html";

                    WebClient webClient = new WebClient();

                    TBUpdateTitle.Visibility = Visibility.Hidden;
                    TBUpdateText.Visibility = Visibility.Hidden;
                    BtnDownload.Visibility = Visibility.Hidden;
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// The version string s is inserted into both the English and German text. The region
        /// setting picks one, and the same choice sets the button caption.
        /// </summary>
        private void ShowUpdateMessage(string s)
        {
            TBUpdateTitle.Text = MainWindow.ToolTipRegion == "German" ? "Neue Version verfügbar!" : "Update available";
            string en = "An update to version " + s + " is available \non www.vendor.example\n";
            string de = "Download der neue Version " + s + " \nunter www.vendor.example\n";
            TBUpdateText.Text = MainWindow.ToolTipRegion == "German" ? de : en;
            string Down = "";
            Down = MainWindow.ToolTipRegion == "German" ? "Hier zum kostenlosen Download" : "Download free update now";
            BtnDownload.Content = Down;
        }

        public void DownloadUpdateButtonClick(object sender, RoutedEventArgs e)
        {
            Process.Start(new ProcessStartInfo("https://www.vendor.example/en/calculator/index") { UseShellExecute = true });
        }

        /// <summary>
        /// Each call adds another Click handler to BtnRegister, so repeated calls would open the
        /// page several times per click.
        /// </summary>
        private void ShowFreewareRegister()
        {
            if (MainWindow.ToolTipRegion == "German")
            {
                TBRegisterTitle.Text = "Email Registrierung";
                TBRegisterText.Text = "Die Registrieung der Email ist optional. Als registrierter Anwender erhalten Sie Informationen über wichtige Updates.\n";
                BtnRegister.Content = "Weiter zur E-Mail Registrierung";
                BtnRegister.Click += new RoutedEventHandler(EmailRegistrationDEClick);
            }
            else
            {
                TBRegisterTitle.Text = "Email Registration";
                TBRegisterText.Text = "The software registration is optional. With this email we inform you about importend updates.\n";
                BtnRegister.Content = "Click here for e-mail registration";
                BtnRegister.Click += new RoutedEventHandler(EmailRegistrationENClick);
            }
        }

        private void BtnEmailRegister_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            (sender as Button).Foreground = Brushes.White;
        }
        private void BtnEmailRegister_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            (sender as Button).Foreground = Brushes.Blue;
        }

        private void EmailRegistrationDEClick(object sender, RoutedEventArgs e)
        {
            Process.Start(new ProcessStartInfo("https://www.vendor.example/de/calculator/Registrieren") { UseShellExecute = true });
        }

        private void EmailRegistrationENClick(object sender, RoutedEventArgs e)
        {
            Process.Start(new ProcessStartInfo("https://www.vendor.example/en/calculator/Registration") { UseShellExecute = true });
        }

        /// <summary>
        /// The trial offer texts are filled only for Free or Design. In the English branch other
        /// levels hide the offer's three controls.
        /// </summary>
        private void GotToCalculatorButton()
        {
            if (MainWindow.ToolTipRegion == "German")
            {
                TBDescription.Text = "AlvaDex kann kostenlos als Freeware oder als Vollversion mit erweitertem Funktionsumfang benutzt werden";
                BtnToCalculator.Content = " Weiter zum Kalkulator >>";
                if (Global.versionCtrl == VersionsControl.Free || Global.versionCtrl == VersionsControl.Design)
                {
                    TBOr.Text = "  oder  ";
                    BtnGetTrial.Content = "Kostenlosen Keykode für Test Modus anfordern";
                    TBTrialDescription.Text = "Im Test Modus sind alle Funktionen der AlvaDex PLUS Vollversion freigeschaltet.";
                }
            }
            else
            {
                TBDescription.Text = "AlvaDex can be used free of charge as a freeware or as a full version with an extended range of features";
                BtnToCalculator.Content = " Go to calculator >>";
                if (Global.versionCtrl == VersionsControl.Free || Global.versionCtrl == VersionsControl.Design)
                {
                    TBOr.Text = "  or  ";

                    BtnGetTrial.Content = "Get free key code for trial mode";
                    TBTrialDescription.Text = "In trial mode are all functions of the AlvaDex PLUS full version enabled.";
                }
                else
                {
                    TBOr.Visibility = Visibility.Hidden;
                    BtnGetTrial.Visibility = Visibility.Hidden;
                    TBTrialDescription.Visibility = Visibility.Hidden;
                }
            }
        }

        /// <summary>
        /// The page is hidden first, whose Closed handler already shows the main window; the Show
        /// call here repeats that.
        /// </summary>
        private void GotoCalculatorButtonClick(object sender, RoutedEventArgs e)
        {
            StartPage.HideStartPage();
            MainWindow.Self.Show();
        }

        private void RegisterTrialClick(object sender, RoutedEventArgs e)
        {
            if (MainWindow.ToolTipRegion == "German")
            {
                Process.Start(new ProcessStartInfo("https://www.vendor.example/de/calculator/trial/trial") { UseShellExecute = true });
            }
            else
            {
                Process.Start(new ProcessStartInfo("https://www.vendor.example/en/calculator/trial/trial") { UseShellExecute = true });
            }
        }

        /// <summary>
        /// Returns true when the result of LK.Check is taken as a full licence. A non-zero result
        /// with Free already set sends "free" to the server and falls into the switch; a non-zero
        /// result at any other level sends "Ok" and returns true at once.
        /// </summary>
        private bool CheckValidation()
        {
            string name = "";
            int ret = LK.Check(out name);
            if (ret != 0)
            {
                if (Global.versionCtrl == VersionsControl.Free)
                {
                    Global.versionCtrl = VersionsControl.Free;
                    ServerLicenseMsg("free");
                }
                else
                {
                    ServerLicenseMsg("Ok");
                    return true;
                }
            }
            // With Free set, results 1, 2 and 3 keep Free and return false. Zero, or any other
            // non-zero result under Free, reaches default, which sends "Ok" a second time after
            // "free" and switches to Plus.
            switch (ret)
            {
                case 1:
                    Global.versionCtrl = VersionsControl.Free;
                    break;
                case 2:
                    Global.versionCtrl = VersionsControl.Free;
                    break;
                case 3:
                    Global.versionCtrl = VersionsControl.Free;
                    break;
                default:
                    ServerLicenseMsg("Ok");
                    Global.versionCtrl = VersionsControl.Plus;
                    return true;
            }
            return false;
        }

        /// <summary>
        /// The status word is appended as the query string of a fire-and-forget download. The reply
        /// is never read, and any exception is swallowed, so a network failure does not affect
        /// startup.
        /// </summary>
        private void ServerLicenseMsg(string serverMsg)
        {
            try
            {
                string urlAddress = "https://www.regserver.example/download/license.htm?" + serverMsg;
                Uri URL = new Uri(urlAddress);

                WebClient webClient = new WebClient();
                webClient.Headers.Add("User-Agent", Global.userAgent);
                webClient.DownloadStringAsync(URL);
            }
            catch (Exception)
            {
            }
        }

        #endregion startpage

        #region webinfo

        /// <summary>
        /// The Navigated handler is attached before navigating, so script error dialogs are
        /// silenced after every page load, including links the user follows.
        /// </summary>
        private void ShowWebInfo()
        {
            Browser.Navigated += new System.Windows.Navigation.NavigatedEventHandler(WebBrowser_Navigated);
            try
            {
                if (MainWindow.ToolTipRegion == "German")
                {
                    Browser.Navigate("https://www.vendor.example/de/calculator/news");
                }
                else
                {
                    Browser.Navigate("https://www.vendor.example/en/calculator/news");
                }
            }
            catch (Exception exc)
            {
                // A failed navigation only reports its message through MainWindow.StatusText.
                MainWindow.StatusText = exc.Message;
            }
        }

        private void WebBrowser_Navigated(object sender, System.Windows.Navigation.NavigationEventArgs e)
        {
            var wb = (WebBrowser)sender;
            HideJsScriptErrors(wb);
        }

        /// <summary>
        /// Reaches the private ActiveX object behind the WPF WebBrowser through reflection and sets
        /// its COM Silent property, which suppresses script error dialogs.
        /// </summary>
        public void HideJsScriptErrors(WebBrowser wb)
        {
            // get an IWebBrowser2 from the document
            System.Reflection.FieldInfo fiComWebBrowser = typeof(WebBrowser).GetField("_axIWebBrowser2", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
            // Both early returns cover the case where the field is not present or the underlying
            // control does not exist yet; the call then does nothing.
            if (fiComWebBrowser == null) return;
            object objComWebBrowser = fiComWebBrowser.GetValue(wb);
            if (objComWebBrowser == null) return;
            objComWebBrowser.GetType().InvokeMember("Silent", System.Reflection.BindingFlags.SetProperty, null, objComWebBrowser, new object[] { true });
        }

        private void Grid_SizeChanged(object sender, SizeChangedEventArgs e)
        {

        }
        #endregion webinfo

    }

    /// <summary>
    /// Key, activation and trial helpers. They share static state (buffer, emailAddress, TimeCode)
    /// and read or write Settings.Default directly.
    /// </summary>
    public static class Register
    {
        /// <summary>
        /// This is set by ActivateLicense to the last mail sent for activation.
        /// </summary>
        public static string emailAddress;
        public static int TimeCode { get; set; } = 0;

        #region registration
        /// <summary>
        /// GenerateHardwareId must run first because HardwareIdToHex reads the shared buffer it
        /// fills.
        /// </summary>
        static private string RegistrationKey()
        {
            GenerateHardwareId();
            return HardwareIdToHex();
        }

        /// <summary>
        /// Holds the raw text of the machine fingerprint between GenerateHardwareId and
        /// HardwareIdToHex.
        /// </summary>
        static public string buffer = "";
        static private void GenerateHardwareId()
        {
            RegistryKey rootKey1 = Registry.LocalMachine;
            RegistryKey registryKey1 = rootKey1.OpenSubKey("HARDWARE\\DESCRIPTION\\System\\BIOS", false);
            // The four BIOS values are concatenated, and a missing value adds nothing because
            // string concatenation treats null as empty.
            if (registryKey1 != null)
            {
                buffer = (string)registryKey1.GetValue("SystemFamily");
                buffer += (string)registryKey1.GetValue("SystemProductName");
                buffer += (string)registryKey1.GetValue("BIOSVendor");
                buffer += (string)registryKey1.GetValue("BaseBoardProduct");
            }
            else
            {
                // A fixed text is used when the BIOS key cannot be opened, so every such machine
                // gets the same fingerprint.
                buffer = "Auf dem Balkon steht ein Kaktus und der blueht";
            }
        }

        /// <summary>
        /// Each character becomes two hex digits, and the result is padded with F and then cut to
        /// exactly 64 characters. A 40-character buffer gives 80 digits, cut to 64; a 10-character
        /// buffer gives 20 digits plus 44 F.
        /// </summary>
        static private string HardwareIdToHex()
        {
            string s = "";
            for (int i = 0; i < buffer.Length; i++)
            {
                s += ValToHex(buffer[i]);
            }
            while (s.Length < 64) s += "F";
            return s.Substring(0, 64);
        }

        /// <summary>
        /// Only the lowest byte of the character is used, and the low nibble is written before the
        /// high one. For example, 'A' (0x41) gives "14", not "41".
        /// </summary>
        static private string ValToHex(char c)
        {
            string s = "";
            int val = c & 0x0F;
            if (val < 10)
                s += ((char)('0' + val)).ToString();
            else
                s += ((char)('A' + val - 10)).ToString();

            val = (c & 0xF0) >> 4;
            if (val < 10)
                s += ((char)('0' + val)).ToString();
            else
                s += ((char)('A' + val - 10)).ToString();
            return s;
        }

        /// <summary>
        /// Returns true only for a key that passes CalcValitation and has a remaining-days date not
        /// yet passed, with msg then holding the day count. An empty key sets licenseMode to 1 and
        /// returns false with an empty msg.
        /// </summary>
        static public bool GetLicenseMode(out string msg, ref int licenseMode)
        {
            msg = "";
            licenseMode = 0;
            if (Settings.Default.LicenseKey != "")
            {

                if (CalcValitation(Settings.Default.LicenseKey, ref licenseMode))
                {
                    if (GetTrialDays(out msg))
                    {
                        return true;
                    }
                    else
                    {
                        msg = "Shareware license expired!";
                        return false;
                    }
                }
                else
                {
                    msg = "Invalid registration key!";
                    return false;
                }
            }
            else
            {
                licenseMode = 1;
                return false;
            }
        }

        /// <summary>
        /// Reads an expiry date from characters 72 to 81 of the key and returns whether it has not
        /// yet passed; text gets the day difference or "0" on a parse failure.
        /// </summary>
        static private bool GetTrialDays(out string text)
        {
            int result = -1;
            text = "";
            // Keys of 76 to 81 characters pass this check but make Substring throw below, which
            // the catch turns into "0" and false.
            if (Settings.Default.LicenseKey.Length < 76)
            {
                return false;
            }

            try
            {
                string days = Settings.Default.LicenseKey.Substring(72, 10);
                DateTime today = DateTime.Now;
                // The date is read as four year digits, two month digits and two day digits, with
                // one separator character between each group that is skipped.
                DateTime minus1 = new DateTime(Convert.ToInt32(days.Substring(0, 4)), Convert.ToInt32(days.Substring(5, 2)), Convert.ToInt32(days.Substring(8, 2)));
                // TimeSpan.Days truncates toward zero, so any time left on the last day still
                // counts as 0 days and passes the test below.
                result = (minus1 - today).Days;
                text = result.ToString();
            }
            catch (Exception)
            {
                text = "0";
            }
            // result stays -1 when parsing fails, so a malformed date is treated as expired.
            return result >= 0;
        }

        /// <summary>
        /// The first 91 characters are folded into a number, and the key is valid when the text
        /// after them is that number written in decimal. Keys shorter than 91 characters, or null,
        /// throw inside the try and return false.
        /// </summary>
        static public bool CalcValitation(string ret, ref int versionComponents)
        {
            string r = "";
            try
            {
                int i = 91;
                string question = ret.Substring(0, i);
                string newQuestion = ret.Substring(i);

                int testPos = i;
                ulong s = 0;
                // This walks from index 90 down to 0. Each digit adds its value, and at every
                // index divisible by 3 the sum doubles while it is below 1,000,000,000; from then
                // on digits are only added. For example, digit 5 at index 90 gives 5 and then 10
                // after doubling.
                for (i = question.Length - 1; i >= 0; i--)
                {
                    if (question[i] >= '0' && question[i] <= '9')
                    {
                        s += (ulong)(question[i] - '0');
                    }
                    if (s < 1000000000 && (i % 3) == 0)
                    {
                        s <<= 1;
                    }
                }
                // Characters 64 to 71 carry the version bits in hex. They are decoded and copied
                // to versionComponents even when the check below fails.
                string versionHex = ret.Substring(64, 8);
                // This value marks a subscription. It sets the persistent Subscribe flag as a side
                // effect and is widened to 1FFFFFFF, which passes the Plus test in
                // InitCalulatorStartPage.
                if (versionHex == "10000000")
                {
                    Settings.Default.Subscribe = true;
                    versionHex = "1FFFFFFF";
                }
                versionComponents = Convert.ToInt32(versionHex, 16);
                r = s.ToString();
                return r == ret.Substring(testPos);
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Maps the server's error words to a message and returns false for them; any other answer
        /// counts as success.
        /// </summary>
        static private bool AnswerHandle(string answer, ref string msgText)
        {
            switch (answer)
            {
                case "invalid":
                    msgText = "Registration error! Invalid email address";
                    return false;

                case "empty":
                    msgText = "Registration error! Invalid email address";
                    return false;

                case "invalidkey":
                    msgText = "Registration error! Invalid registration key";
                    return false;

                case "maxactiv":
                    msgText = "Activation error! Too many activations";
                    return false;

                case "expired":
                    msgText = "Activation error! Trial mode has been activated already";
                    return false;

                default:
                    // A prefix match also catches answers that continue after "expired". An
                    // unlisted answer shorter than seven characters throws here, and
                    // ActivateLicense catches that and returns false.
                    if (answer.Substring(0, 7) == "expired")
                    {
                        msgText = "Activation error! Trial mode has been activated already";
                        return false;
                    }
                    break;
            }
            return true;
        }

        /// <summary>
        /// Returns false only when an exception occurs. Server refusals and invalid answers still
        /// return true and report the outcome in msg, so callers must read msg.
        /// </summary>
        static public bool ActivateLicense(string mail, string keyNumber, ref string msg)
        {
            // Short keys of up to six characters are treated as trial codes and never contact the
            // server; keyNumber must not be null because this check is outside the try.
            if (keyNumber.Length <= 6)
            {
                return InitTrialMode(mail, keyNumber, ref msg);
            }
            string result = "";
            string error = "";
            emailAddress = mail;
            WebClient webClient = new WebClient();
            try
            {
                result = "https://www.regserver.example/reg/activate2calc";
                System.Collections.Specialized.NameValueCollection myNameValueCollection = new System.Collections.Specialized.NameValueCollection();
                string PCID = RegistrationKey();

                myNameValueCollection["email"] = mail;
                myNameValueCollection["regkey"] = keyNumber;
                myNameValueCollection["pcid"] = PCID;
                webClient.Headers[HttpRequestHeader.ContentType] = "application/x-www-form-urlencoded";
                // The form collection above is not sent; the request is an empty-body POST with
                // mail, key and machine ID in the query string.
                string pageTxt = webClient.UploadString(result + "?email=" + Uri.EscapeDataString(mail ?? "") + "&regkey=" + Uri.EscapeDataString(keyNumber) + "&pcid=" + PCID, "");
                // The first two characters of the reply are dropped, plus one leading newline,
                // before the answer is parsed.
                pageTxt = pageTxt.Substring(2);
                if (pageTxt[0] == '\n')
                {
                    pageTxt = pageTxt.Substring(1);
                }
                webClient.Dispose();

                // Handle Server Answer
                if (Register.AnswerHandle(pageTxt, ref msg))
                {
                    int components = 0;
                    // The answer is stored as the licence key before it is validated, so an
                    // invalid answer still replaces the saved key.
                    Settings.Default.LicenseKey = pageTxt;
                    if (CalcValitation(pageTxt, ref components))
                    {
                        // The decoded version bits are cast straight to VersionsControl, and mail
                        // and key are saved only in this success branch.
                        Global.versionCtrl = (VersionsControl)components;
                        Settings.Default.RegisterMail = mail;
                        Settings.Default.RegisterKey = keyNumber;
                        msg = "License activated !";
                    }
                    else
                    {
                        msg = "Invalid return code";
                    }
                }
            }

            catch (Exception exc)
            {
                error = exc.Message;
                return false;
            }
            return true;
        }

        /// <summary>
        /// The mail is stored even when the code is rejected. On success the trial code is saved
        /// and TrialTicks is set to one day after now, which ends the trial in
        /// InitCalulatorStartPage.
        /// </summary>
        public static bool InitTrialMode(string mail, string key, ref string msg)
        {
            Settings.Default.RegisterMail = mail;

            if (!CheckTrialMode(mail, key))
            {
                if (MainWindow.ToolTipRegion == "German")
                {
                    msg = "Ungültiger Aktivierungskode";
                }
                else
                {
                    msg = "Invalid activation code";
                }
                return false;
            }
            Settings.Default.TrialCode = key;
            if (MainWindow.ToolTipRegion == "German")
            {
                msg = "Testmodus aktiviert";
            }
            else
            {
                msg = "Trial mode activated";
            }
            DateTime timeNow = DateTime.Now;
            DateTime timeNow1 = timeNow.AddDays(1);

            Settings.Default.TrialTicks = timeNow1.Ticks;

            return true;
        }

        /// <summary>
        /// Accepts a code computed for today, tomorrow or yesterday, which tolerates a one-day
        /// difference between where the code was made and this clock. A failure also erases the
        /// stored trial code.
        /// </summary>
        static public bool CheckTrialMode(string mail, string key)
        {
            DateTime timeNow = DateTime.Now;
            // The date is formatted as dd.MM.yyyy, so the generator of the code must use the same
            // text form.
            string today = timeNow.ToString("dd.MM.yyyy");
            if (!CheckTrialKey(mail, key, today))
            {
                today = (timeNow.AddDays(1)).ToString("dd.MM.yyyy");
                if (!CheckTrialKey(mail, key, today))
                {
                    today = (timeNow.AddDays(-1)).ToString("dd.MM.yyyy");
                    if (!CheckTrialKey(mail, key, today))
                    {
                        Settings.Default.TrialCode = "";
                        return false;
                        // key code not valid
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Hashes mail plus date from the last character to the first, keeping code between 0 and
        /// 9999. For the single character 'a' (97): 97^4 is 88,529,281, and (1*7 + 88,529,281) %
        /// 10000 gives 9288.
        /// </summary>
        static public bool CheckTrialKey(string mail, string key, string date)
        {
            string testKey = mail + date;
            int code = 1;
            for (int i = testKey.Length - 1; i >= 0; i--)
            {
                int c = (int)testKey[i];
                c = (int)Math.Pow(c, 4);
                code = (code * 7 + c) % 10000;
            }
            // The code is compared as plain decimal text without leading zeros, so a code of 42
            // must be entered as "42".
            return code.ToString() == key;
        }

        public static bool CheckValidEmail(string mail, out string msg)
        {
            msg = "";
            int pos = mail.IndexOf('@');
            if (pos > 0)
            {
                int pos2 = mail.IndexOf('.', pos);
                if (pos2 < pos)
                {
                    msg = "Invalid email address!";
                    return false;
                }
            }
            else
            {
                msg = "Invalid email address!";
                return false;
            }
            return true;
        }

        /// <summary>
        /// TimeCode is set only once: after the first call it lies between 1000 and 9999, and later
        /// calls leave it unchanged.
        /// </summary>
        public static void SetTimeCode()
        {
            if (TimeCode < 999)
            {
                // Ticks % 9000 lies between 0 and 8999, so the value lands between 1000 and 9999.
                TimeCode = (int)(DateTime.Now.Ticks % 9000) + 1000;
            }
        }


        #endregion registration
    }

    public static class URTools
    {
        public static uint version = 67000;
    }

    /// <summary>
    /// Base for per-box extension data; each box kind derives from it and inherits the toolbox
    /// visibility flag.
    /// </summary>
    public class BoxExtension
    {
        public bool IsToolboxVisible;
    }

    /// <summary>
    /// Adds a background colour for text boxes; IsBackgroundValid marks whether BoxBackground has
    /// been set, and it starts false.
    /// </summary>
    public class TextBoxExtension : BoxExtension
    {
        public Color BoxBackground;
        public bool IsBackgroundValid = false;
        public int referenceNumber = 0;
    }

    /// <summary>
    /// This class and the following subclasses add no members; they only give each box kind its own
    /// type.
    /// </summary>
    public class ChartBoxExtension : BoxExtension
    {
    }

    public class ProgramBoxExtension : BoxExtension
    {
    }

    public class DBBoxExtension : BoxExtension
    {
    }

    public class SliderBoxExtension : BoxExtension
    {
    }

    public class ImageBoxExtension : BoxExtension
    {
    }

    public class PlotBoxExtension : BoxExtension
    {
    }

}
