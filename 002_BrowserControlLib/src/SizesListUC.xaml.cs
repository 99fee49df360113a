using System.Windows.Controls;

namespace BrowserControlLib
{
    /// <summary>
    /// Interaction logic for SizesList.xaml
    /// </summary>
    public partial class SizesListUC : UserControl
    {
        /// <summary>
        /// Layout comes entirely from the XAML; there is no extra logic here.
        /// </summary>
        public SizesListUC()
        {
            InitializeComponent();
        }
    }
}
