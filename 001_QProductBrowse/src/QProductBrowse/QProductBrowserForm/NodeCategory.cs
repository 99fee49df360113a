/*
 * Lists node categories, with Undef at zero, so it is the default value.
 */
namespace QProductBrowse.QProductBrowserForm {

    internal enum NodeCategory {
        Undef = 0,
        Generic,
        Standard,
        Manufacturer
    }
}
