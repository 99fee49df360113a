namespace QProductBrowse.QProductBrowserForm {
    using TorviLix;

    /// <summary>
    /// Passes a whole batch of search items in one call.
    /// </summary>
    internal delegate void psItemsHandler(CProductSearchItem[] psItems);
}
