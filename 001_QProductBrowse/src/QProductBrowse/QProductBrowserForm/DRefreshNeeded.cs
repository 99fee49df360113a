namespace QProductBrowse.QProductBrowserForm {
    /// <summary>
    /// Refreshes parent's control for size product list.
    /// This delegate is usefull for filtering sizes by installation position.
    /// Primary target of this delegate is to refresh size list.
    /// </summary>
    /// <param name="pSender">The CSizeItemVM which specified the use of a new template for creating size control items</param>
    internal delegate void DRefreshNeeded(CSizeItemVM pSender);
}
