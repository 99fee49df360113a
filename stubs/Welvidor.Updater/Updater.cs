// Stand-in for the maker's plug-in updater (Welvidor.Updater): checks and starts nothing.
namespace Welvidor
{
    public class Updater
    {
        public Updater(string updaterExePath, string productKey, string productDisplayName, string vendorName, bool flag)
        {
        }
    }
}
