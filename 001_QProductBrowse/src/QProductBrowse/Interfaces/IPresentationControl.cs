/*
 * Contract for a view that displays one product item or is reset.
 */
namespace QProductBrowse.Interfaces {
    internal interface IPresentationControl{
        void display(IProductItem pi);
        void reset();
    }
}
