namespace QProductBrowse.QProductBrowserForm {
    /// <summary>
    /// Deletes a given model from the parent container
    /// </summary>
    /// <param name="pModel">Property model to be deleted</param>
    internal delegate void DDeleteParam(ISearchPropertyModel pModel);
}
