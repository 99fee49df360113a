namespace QProductBrowse.QProductBrowserForm {
    /// <summary>
    /// Updates model that is responsible to send fetch request to the server for getting the product list
    /// </summary>
    internal delegate void DUpdateModel();
}
