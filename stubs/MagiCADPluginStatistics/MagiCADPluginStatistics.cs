// Stand-in for the maker's usage-statistics client: queues records and FlushQueue appends them to a local file
// (PluginStatistics.log in the temp folder) and the console. No network.
using System;
using System.Collections.Generic;
using System.IO;

namespace MagiCADPluginStatistics
{
    public enum TelemetryServer { MagicadSe, telemetryMagiCAD }

    public class PluginStats
    {
        public string ManufacturerName { get; set; }
        public string Platform { get; set; }
        public string PlatformVersion { get; set; }
        public string PluginName { get; set; }
        public string PluginVersion { get; set; }
        public string ProductCode { get; set; }
        public string VariantCode { get; set; }
    }

    public class MagiCADPluginStatistics
    {
        public static readonly string LogFile = Path.Combine(Path.GetTempPath(), "PluginStatistics.log");
        private readonly List<PluginStats> m_queue = new List<PluginStats>();
        private TelemetryServer m_server;

        public void Initialize(TelemetryServer server)
        {
            m_server = server;
        }

        public void AddInsertStats(PluginStats stats)
        {
            m_queue.Add(stats);
        }

        public void FlushQueue()
        {
            foreach (PluginStats s in m_queue)
            {
                string line = string.Join("\t", m_server, DateTime.Now.ToString("s"), s.ManufacturerName, s.Platform, s.PlatformVersion,
                                          s.PluginName, s.PluginVersion, s.ProductCode, s.VariantCode);
                File.AppendAllText(LogFile, line + Environment.NewLine);
                Console.WriteLine("statistics: " + line);
            }
            m_queue.Clear();
        }
    }
}
