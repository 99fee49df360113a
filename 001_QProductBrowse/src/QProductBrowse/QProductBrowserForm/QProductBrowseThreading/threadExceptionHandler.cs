/*
 * Delegate type for code that receives a CUnhandledThreadException instance.
 */
namespace QProductBrowse.QProductBrowserForm.QProductBrowseThreading {
    internal delegate void threadExceptionHandler(CUnhandledThreadException ex);
}
