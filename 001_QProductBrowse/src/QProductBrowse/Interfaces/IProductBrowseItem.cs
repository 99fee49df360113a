namespace QProductBrowse.Interfaces {
    using MagiQpdSrv;

    /// <summary>
    /// Defines methods of a browse tree item
    /// </summary>
    internal interface IProductBrowseItem : IProductItem {
        bool draft { get; set; }
        bool isDbRoot { get; }
        void addSubNode(IProductBrowseItem subNode);
        void combineNode(IProductBrowseItem node);
        /// <summary>
        /// index must lie between 0 and subNodeCount() - 1.
        /// </summary>
        void removeNodeAt(int index);
        int subNodeCount();
    }
}
