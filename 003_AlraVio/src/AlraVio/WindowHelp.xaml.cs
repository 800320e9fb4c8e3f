/*
 * Dialog for license activation. It fills the e-mail and key fields from saved settings and labels
 * them in German or English by MainWindow.ToolTipRegion. On Ok it validates the e-mail, then calls
 * Register.ActivateLicense and shows the message that results. Closing clears
 * MainWindow.shareRegisterDlgWindow.
 */
using System.Windows;
using System.Windows.Controls;

namespace Alravio
{
    public partial class WindowHelp : Window
    {
        public WindowHelp()
        {
            InitializeComponent();
            // Text for any region other than German falls through to the English labels below.
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            Closing += WindowHelp_Closing;
            TextBoxRegistedEmail.Text = NorbeNo.Properties.Settings.Default.RegisterMail;
            TextBoxRegisterKey.Text = NorbeNo.Properties.Settings.Default.RegisterKey;
            if(MainWindow.ToolTipRegion == "German")
            {
                TBMainText.Text = "Geben Sie Ihre E-Mail-Adresse und den Registrierungskode ein. Dann klicken Sie auf den Ok-Button.";
                TBRegMail.Text = "Registrierte E-Mail-Adresse";
                TBKeyCode.Text = "Aktivierungskode";
            } else
            {
                TBMainText.Text = "Insert your registed email and registration key number. Then click the Ok button.";
                TBRegMail.Text = "Registration email";
                TBKeyCode.Text = "Activation key code";
            }


        }

        private void WindowHelp_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Drops the shared reference so MainWindow no longer holds this closing dialog.
            MainWindow.shareRegisterDlgWindow = null;
        }

        private void ButtonActiavteLicense_Click(object sender, RoutedEventArgs e)
        {
            string email = TextBoxRegistedEmail.Text;
            string regKey = TextBoxRegisterKey.Text;
            string restr;

            // CheckValidEmail fills restr. Only a valid address reaches ActivateLicense, which
            // receives restr by ref, and whatever message remains is shown.
            if(Register.CheckValidEmail(email, out restr))
            {
                Register.ActivateLicense(email, regKey, ref restr);
            }
            TextBlockReturnMessage.Text = restr;
        }

        private void ButtonActiavteLicenseCancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

    }
}
