/*
 * Wraps the MagiCAD plugin statistics client for this add-in. The constructor creates the client
 * and initializes it with the MagicadSe telemetry server. addInsertStats adds one record per
 * placed product, carrying fixed manufacturer, platform and plugin names plus the Revit and plugin
 * versions. closeStatsDB calls FlushQueue; owners call it when they are disposed, and this class's
 * Dispose does the same.
 */
using Autodesk.Revit.UI;
using MagiCADPluginStatistics;
using Welvidor.RevitCommonUtils;
using System;

namespace Welvidor.Mitator
{
    public class CPluginStats : IDisposable
    {
        private MagiCADPluginStatistics.MagiCADPluginStatistics m_DBPluginStats;

        public CPluginStats()
        {
            initializeStatsDB();
        }

        //*********************************
        public void addInsertStats(UIDocument uiDoc, string productCode, string productVariantCode)
        {
            MagiCADPluginStatistics.PluginStats pluginStats = new MagiCADPluginStatistics.PluginStats();
            pluginStats.ManufacturerName = "Mitator";
            pluginStats.Platform = "Revit";
            pluginStats.PlatformVersion = uiDoc.Application.Application.VersionNumber;
            pluginStats.PluginName = "Mitator Revit Plugin";
            pluginStats.PluginVersion = StaticUtils.getPluginVersion(this);
            pluginStats.ProductCode = productCode;
            pluginStats.VariantCode = productVariantCode;

            m_DBPluginStats.AddInsertStats(pluginStats);
        }

        public void closeStatsDB()
        {
            // Called from each owner's Dispose; this class's own Dispose calls it too.
            m_DBPluginStats.FlushQueue();
        }

        private void initializeStatsDB()
        {
            m_DBPluginStats = new MagiCADPluginStatistics.MagiCADPluginStatistics();

            //Here you are defining the database used to store the statistics.
            m_DBPluginStats.Initialize(MagiCADPluginStatistics.TelemetryServer.MagicadSe);
        }

        //*********************************
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                closeStatsDB();
            }
        }

        //*************************
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
