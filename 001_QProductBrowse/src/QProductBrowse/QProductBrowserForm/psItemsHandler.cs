/*
 * Delegate type for code that receives an array of CProductSearchItem objects.
 */
namespace QProductBrowse.QProductBrowserForm {
    using MagiQpdSrv;

    internal delegate void psItemsHandler(CProductSearchItem[] psItems);
}
