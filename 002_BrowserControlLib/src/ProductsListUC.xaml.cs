/*
 * A WPF list control whose only addition is public access to its list box.
 */
using System.Windows.Controls;

namespace BrowserControlLib
{
    /// <summary>
    /// Interaction logic for ProductsList.xaml
    /// </summary>
    public partial class ProductsListUC : UserControl
    {
        /// <summary>
        /// Gives callers the list box declared in the XAML, so they can fill and read its items.
        /// </summary>
        public ListBox ItemsListBox
        {
            get { return this.listBox1; }
        }


        public ProductsListUC()
        {
            InitializeComponent();
        }
    }
}
