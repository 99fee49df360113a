using System.Windows.Controls;

namespace BrowserControlLib
{
    /// <summary>
    /// Interaction logic for ListItemUC.xaml
    /// </summary>
    public partial class ListItemUC : UserControl
    {
        /// <summary>
        /// Layout and named parts come entirely from the XAML.
        /// </summary>
        public ListItemUC()
        {
            InitializeComponent();
        }
    }
}
