/*
 * A WPF page that loads its XAML and stores itself in the static Collection, so Collection holds
 * the most recently built instance.
 */
using System.Speech.Synthesis;
using System.Windows;
using System.Windows.Controls;

namespace Alravio
{
    /// <summary>
    /// Interaction logic for Images.xaml
    /// </summary>
    public partial class Images : Page
    {
        static public Images Collection { get; set; }

        public Images()
        {
            InitializeComponent();
            // A later Images instance replaces this one in Collection.
            Collection = this;
        }
    }
}
