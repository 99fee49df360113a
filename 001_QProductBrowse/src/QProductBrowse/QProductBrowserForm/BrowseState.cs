/*
 * Lists the three browser states: normal, filter and search.
 */
namespace QProductBrowse.QProductBrowserForm {
    public enum BrowseState {
        Normal,
        Filter,
        Search
    }

}
