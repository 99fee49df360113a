/*
 * Keeps the client identity used by the browser in static properties and forwards
 * presentation-unit choices to CProcessPresentation. The properties start as empty strings and
 * initModule replaces all four together. applicationSymbol is the value that CQproductBrowser
 * passes to each product searcher.
 */
using MagiQpdSrv;
using System;

namespace QProductBrowse.Common
{
    public static class CBrowserModule
    {
        static CBrowserModule()
        {
            applicationSymbol = string.Empty;
            clientApplication = string.Empty;
            clientVersion = string.Empty;
            clientPlatform = string.Empty;
        }
        public static string applicationSymbol { get; set; }
        public static string clientApplication { get; set; }
        public static string clientVersion { get; set; }
        public static string clientPlatform { get; set; }
        /// <summary>
        /// Stores the client identity. A null appSymbol, app, version or platform throws
        /// ArgumentNullException.
        /// </summary>
        public static void initModule(string appSymbol, string app, string version, string platform)
        {
            // All four arguments are checked before anything is assigned, so a null argument
            // leaves the earlier identity fully unchanged.
            if (appSymbol == null)
                throw new ArgumentNullException("appSymbol");
            if (app == null)
                throw new ArgumentNullException("app");
            if (version == null)
                throw new ArgumentNullException("version");
            if (platform == null)
                throw new ArgumentNullException("platform");
            applicationSymbol = appSymbol;
            clientApplication = app;
            clientVersion = version;
            clientPlatform = platform;
        }
        /// <summary>
        /// Same forwarding as the unit setters on CQproductBrowser, so either entry point changes
        /// the same CProcessPresentation settings.
        /// </summary>
        public static void setVentilationPresentationUnits(unitId qvUnit, unitId dpUnit, unitId veUnit)
        {
            CProcessPresentation.setVentilationPresentationUnits(qvUnit, dpUnit, veUnit);
        }

        public static void setPipingPresentationUnits(unitId qvUnit, unitId dpUnit, unitId veUnit)
        {
            CProcessPresentation.setPipingPresentationUnits(qvUnit, dpUnit, veUnit);
        }

        public static void setRadiatorPresentationUnits(unitId massUnit, unitId powerUnit, unitId tempUnit, unitId volUnit)
        {
            CProcessPresentation.setRadiatorPresentationUnits(massUnit, powerUnit, tempUnit, volUnit);
        }
    }
}
