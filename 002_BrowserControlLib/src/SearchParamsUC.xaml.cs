/*
 * Code-behind for a WPF search box that treats its first text as gray placeholder text. The
 * placeholder is cleared on focus and restored when the box is left empty. Return or Enter runs
 * the search button's command, and typed input with illegal characters is rejected.
 */
using System.Windows.Controls;
using System.Windows;
using System.Windows.Input;

namespace BrowserControlLib
{
    /// <summary>
    /// Interaction logic for SearchParams.xaml
    /// </summary>
    public partial class SearchParamsUC : UserControl
    {
        private string m_DefaultText = null;

        public SearchParamsUC()
        {
            InitializeComponent();
        }

        private void quickSearchTxtBx_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Whatever text is present at the first change becomes the placeholder. If the user
            // later types that exact text, it is styled gray and cleared on focus like the
            // placeholder.
            if (m_DefaultText == null) //initial call; retain default text
                m_DefaultText = quickSearchTxtBx.Text;

            if (quickSearchTxtBx.Text != m_DefaultText)
            {
                quickSearchTxtBx.Style = this.Resources["normalSearchBox"] as Style;
            }
            else
            {
                quickSearchTxtBx.Style = this.Resources["graySearchBox"] as Style;
            }
        }

        private void quickSearchTxtBx_LostFocus(object sender, RoutedEventArgs e)
        {
            if (quickSearchTxtBx.Text.Length == 0) //if nothing has been entered set back the default text
            {
                quickSearchTxtBx.Text = m_DefaultText;
            }
        }

        private void quickSearchTxtBx_GotFocus(object sender, RoutedEventArgs e)
        {
            // Only an exact match is cleared, so text the user typed stays when the box regains
            // focus.
            if(quickSearchTxtBx.Text == m_DefaultText) //if the default text is there, empty its contents
            {
                quickSearchTxtBx.Text = "";
            }
        }

        private void quickSearchTxtBx_KeyUp(object sender, KeyEventArgs e)
        {
            if(e.Key == Key.Return || e.Key == Key.Enter)
            {
                searchButton.Command.Execute(null);
            }
        }

        private void quickSearchTxtBx_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Setting Handled to true drops the whole typed chunk whenever it holds any illegal
            // character.
            e.Handled = CValidationRules.ContainsIllegalCharactersForSearchParams(e.Text);
        }
    }
}
