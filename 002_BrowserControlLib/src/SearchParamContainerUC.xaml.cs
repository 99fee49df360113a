using System.Windows.Controls;

namespace BrowserControlLib
{
    /// <summary>
    /// Interaction logic for SearchParamContainerUC.xaml: one search parameter's captions, its
    /// input view and a delete button.
    /// </summary>
    public partial class SearchParamContainerUC : UserControl
    {
        public SearchParamContainerUC(Control view)
        {
            InitializeComponent();
            viewHost.Content = view;
        }
    }
}
