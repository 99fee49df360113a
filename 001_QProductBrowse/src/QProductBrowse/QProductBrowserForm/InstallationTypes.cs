namespace QProductBrowse.QProductBrowserForm {
    /// <summary>
    /// Defines the possible locations of the airterminals.
    ///  - Ceiling, Floor, Sill, Wall
    /// </summary>
    internal enum InstallationTypes {
        /// <summary>
        /// None is -1; Any is 0 and thus the enum's default value.
        /// </summary>
        None = -1,
        Any=0,
        Ceiling=1,
        Floor=2,
        Sill=3,
        Wall=4,
    }
}
