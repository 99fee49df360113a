// Stand-in for the maker's plug-in updater (Welvidor.Updater): keeps its settings, checks and starts nothing.
namespace Welvidor
{
    public class Updater
    {
        private string m_updaterExePath;
        private string m_productKey;
        private string m_productDisplayName;
        private string m_vendorName;
        private bool m_flag;

        public Updater(string updaterExePath, string productKey, string productDisplayName, string vendorName, bool flag)
        {
            m_updaterExePath = updaterExePath;
            m_productKey = productKey;
            m_productDisplayName = productDisplayName;
            m_vendorName = vendorName;
            m_flag = flag;
        }
    }
}
