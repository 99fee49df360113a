/*
 * Contract for the main browser window as seen by the code that drives it. It exposes the tree,
 * list and presentation controls, and the plain WinForms controls for product selection, size,
 * part class and market area. It also accepts status text, description languages and data-source
 * settings pushed into it.
 */
namespace QProductBrowse.Interfaces {
    using System.Collections.Generic;
    using System.Windows.Forms;

    internal interface IBrowserForm {
        IPresentationControl gmModelControl { get; }
        IPresentationControl productInfoControl { get; }
        IBrowseControl browseControl { get; }
        IProductListControl productListControl { get; }
        Form mainForm { get; }

        // Get the tab page which contains controls of different search models
        Control productSelectionControl { get; }

        CheckBox sizeSelectionControl { get; }
        CheckedListBox partClassControl { get; }
        ListBox MarketAreaControl { get; }

        void setTabControlState(bool enabled);
        void setDataSourceSettings(string path, bool useCloud);
        void setStatusText(string status);
        void setDescriptionLanguages(Dictionary<int, string> lngs, int selectedLngId);
        void refreshProductList();
        void setProductControlsVisibility(bool pVisible);

    }
}
