namespace QProductBrowse.QProductBrowserForm {
    /// <summary>
    /// Defines the types of property values supported by the search panel
    /// </summary>
    public enum ePropertyTypes { 
        /// <summary>
        /// None is 0 and the others follow in order, so inserting a member renumbers later ones.
        /// </summary>
        None,
        Code,
        Description,
        AirFlow,
        AirDpRange,
        AirMaxSoundLevel,
        LiquidFlow,
        LiquidDpRange,
        AdjustableDp,
        ConnectionSize,
        Dimensions,
        InstallationPosition,
        IpClass,
        Manufacturer
    }
}
