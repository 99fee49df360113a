/*
 * Delegate type for handlers that take a single string argument.
 */
namespace QProductBrowse.QProductBrowserForm {
    internal delegate void stringHandler(string str);
}
