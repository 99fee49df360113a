/*
 * Contract for a tree of browse items that callers fill node by node, then sort, navigate to by
 * name, reset, or copy from another tree of the same kind.
 */
namespace QProductBrowse.Interfaces {
    using MagiQpdSrv;

    /// <summary>
    /// Defines common methods of browse tree object
    /// </summary>
    internal interface IBrowseControl{
        IProductBrowseItem selectedItem { get; }
        bool enabled { get; set; }

        void addNode(IProductBrowseItem bi);
        void copyFrom(IBrowseControl browseControl);
        bool replaceNode(IProductBrowseItem bi);
        void reset();
        void sort();
        void showNode(string name);
    }
}
