/*
 * Lists three data-source modes with fixed values 0, 1 and 2.
 */
namespace QProductBrowse {
    public enum CloudMode {
        Cloud=0,
        DalneNex=1,
        Local=2
    }
}
