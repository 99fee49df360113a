/*
 * Creates each browser dialog as a new CFormDirector behind IBrowserDialog.
 */
using QProductBrowse.Interfaces;
using QProductBrowse.QProductBrowserForm;

namespace QProductBrowse
{
    class CBrowserDialogFactory
    {
        public static IBrowserDialog createBrowserDialog()
        {
            IBrowserDialog browser = new CFormDirector();
            return browser;
        }
    }
}
