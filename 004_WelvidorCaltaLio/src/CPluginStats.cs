/*
 * Wraps a statistics client. `initializeStatsDB` creates it, `addInsertStats` queues one record
 * per placed family, and `closeStatsDB` flushes the queue. `addInsertStats` needs
 * `initializeStatsDB` first, because the client field stays null until then.
 */
using System;
using System.Windows.Forms;
using Autodesk.Revit.UI;
using Welvidor;
using Welvidor.RevitCommonUtils;
using Autodesk.Revit.DB;
using MagiCADPluginStatistics;

namespace Welvidor.CaltaLio
{
    public class CPluginStats : IDisposable
    {
        private  MagiCADPluginStatistics.MagiCADPluginStatistics m_DBPluginStats;

        public CPluginStats() 
        {
        }

        /// <summary>
        /// Holds no cleanup; queued records are sent only through `closeStatsDB`.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
        } 

        public void initializeStatsDB()
        {
            m_DBPluginStats = new MagiCADPluginStatistics.MagiCADPluginStatistics();
            m_DBPluginStats.Initialize(TelemetryServer.telemetryMagiCAD);   
        }

        public void addInsertStats(Autodesk.Revit.UI.UIDocument uiDoc, string productCode, string productVariantCode)
        {
            // Plugin statistics
            PluginStats pluginStats = new PluginStats();

            pluginStats.ManufacturerName = "CaltaLioRevit";
            pluginStats.Platform = "Revit";
            // Takes the running Revit version from the document's application.
            pluginStats.PlatformVersion = uiDoc.Application.Application.VersionNumber;
            pluginStats.PluginName = "CaltaLio Revit Plugin";
            pluginStats.PluginVersion = StaticUtils.getPluginVersion(this);
            pluginStats.ProductCode = productCode;
            pluginStats.VariantCode = productVariantCode;

            m_DBPluginStats.AddInsertStats(pluginStats);
        }

        public void closeStatsDB()
        {
            // The null check makes closing without a prior initialize do nothing.
            if (m_DBPluginStats != null)
            {
                m_DBPluginStats.FlushQueue();
            }
        }

        public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

    }
}
