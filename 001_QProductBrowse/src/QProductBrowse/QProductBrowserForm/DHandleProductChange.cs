namespace QProductBrowse.QProductBrowserForm {
    using QProductBrowse.Interfaces;

    /// <summary>
    /// Updates product information when selection in tree or list changes. 
    /// </summary>
    /// <param name="pProductItem">Browse(tree) or List item which implements the IProductItem interface</param>
    internal delegate void DHandleProductChange(IProductItem pProductItem);
}
