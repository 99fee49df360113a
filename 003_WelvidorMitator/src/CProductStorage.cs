using System;

namespace Welvidor.Mitator
{
    /// <summary>
    /// Owns a telemetry instance whose queue is flushed only through Dispose.
    /// </summary>
    public class CProductStorage : IDisposable
    {
        private string m_ddqFilePath;
        private string m_qpdFile;
        private CPluginStats m_pluginStats;

        //**********************
        public CProductStorage()
        {
            // Paths start empty; they are not filled anywhere in this class.
            m_ddqFilePath = string.Empty;
            m_qpdFile = string.Empty;
            m_pluginStats = new CPluginStats();
        }

        //*********************************
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Flushes the queue on explicit dispose; without it, queued insert records may
                // never be sent.
                m_pluginStats.closeStatsDB();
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
