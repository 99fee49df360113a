/*
 * Lists kinds of threaded fetch, index update and preview loading work, with None first, so it is
 * the default value.
 */
namespace QProductBrowse.QProductBrowserForm {
    internal enum ThreadedOperation {
        None,
        FetchTreeItems,
        FetchListItems,
        FetchListSubItems,
        FetchSearchResults,
        ContentIndexUpdate,
        LoadListPreviewImages,
        FetchTreeWithOneClass
    }

}
