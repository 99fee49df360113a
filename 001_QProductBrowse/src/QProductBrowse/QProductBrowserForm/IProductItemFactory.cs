/*
 * Contract for making tree and list items from a search item; tree items are passed to a callback
 * rather than returned.
 */
namespace QProductBrowse.QProductBrowserForm {
    using System;

    using MagiQpdSrv;

    using QProductBrowse.Interfaces;

    internal interface IProductItemFactory {
        void createProductBrowseItem(partClassId pcId, CProductSearchItem psi, Action<IProductBrowseItem> pushAction);
        IProductListItem createProductListItem(CProductSearchItem psi);
    }
}
