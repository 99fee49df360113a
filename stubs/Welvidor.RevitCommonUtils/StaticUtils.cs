// Stand-in for the maker's shared add-in library (Welvidor.RevitCommonUtils): temp files, registry, embedded images, versions, numbers.
using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Reflection;
using Microsoft.Win32;

namespace Welvidor.RevitCommonUtils
{
    public static class StaticUtils
    {
        //*** embedded PNG whose manifest resource name ends with the given file name; null if none
        public static Image GetEmbeddedImage(Assembly asm, string resourceName)
        {
            foreach (string name in asm.GetManifestResourceNames())
            {
                if (!name.EndsWith(resourceName, StringComparison.OrdinalIgnoreCase))
                    continue;
                using (Stream stream = asm.GetManifestResourceStream(name))
                using (Image image = Image.FromStream(stream))
                    return new Bitmap(image);
            }
            return null;
        }

        public static string getPluginVersion(object caller)
        {
            return caller.GetType().Assembly.GetName().Version.ToString();
        }

        public static string getTempFileName()
        {
            return Path.GetTempFileName();
        }

        //*** temp folder without trailing separator
        public static string getTempPath()
        {
            return Path.GetTempPath().TrimEnd('\\', '/');
        }

        public static void deleteDiskFile(string path)
        {
            try
            {
                if (path != null && File.Exists(path))
                    File.Delete(path);
            }
            catch (Exception) { }
        }

        //*** fullKeyPath starts with the hive, e.g. "HKEY_CURRENT_USER\\Software\\..."; value is unchanged on failure
        public static bool readStringFromRegistry(string fullKeyPath, string valueName, ref string value)
        {
            try
            {
                object data = Registry.GetValue(fullKeyPath, valueName, null);
                if (data == null)
                    return false;
                value = data.ToString();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public static bool writeStringToRegistry(string fullKeyPath, string valueName, string value)
        {
            try
            {
                Registry.SetValue(fullKeyPath, valueName, value);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        //*** culture-invariant; 0.0 if the text is not a number
        public static double StringToDouble(string s)
        {
            double d;
            return double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? d : 0.0;
        }
    }
}
