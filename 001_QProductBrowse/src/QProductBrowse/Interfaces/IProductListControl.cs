/*
 * Contract for the product list view: callers initialize it, add items, generate previews, and
 * select by index or by a prId string.
 */
namespace QProductBrowse.Interfaces {


    internal interface IProductListControl {
        IProductListItem selectedItem { get; set; }
        int itemCount { get; }

        void initializeList();
        void addItem(IProductListItem pi);
        void generatePreviews();
        void reset();
        void selectAt(int index);
        void setSelected(string prId);
    }
}
