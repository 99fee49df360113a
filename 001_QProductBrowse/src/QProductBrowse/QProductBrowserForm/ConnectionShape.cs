namespace QProductBrowse.QProductBrowserForm {
    /// <summary>
    /// Describes the related equipment's connection shape 
    /// </summary>
    internal enum ConnectionShape {
        /// <summary>
        /// None is -1, so it stays distinct from Any, the default 0.
        /// </summary>
        None = -1,
        Any=0,
        Round=1,
        Rect=2,
        eDiameter,
        eWidthHeight
    }
}
