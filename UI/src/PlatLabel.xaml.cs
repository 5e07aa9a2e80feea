using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
namespace UI
{
    /// <summary>
    /// Interaction logic for PlatLabel.xaml
    /// </summary>
    public partial class PlatLabel : UserControl
    {
        /// <summary>
        /// Declares no members; only the XAML layout.
        /// </summary>
        public PlatLabel()
        {
            InitializeComponent();
        }
    }
}
