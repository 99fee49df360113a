// Replacement for the product-database library (MagiQpdSrv): settings, UI languages, downloads from this
// machine and the content index, which holds the parsed database files (*.pdbx) of the content folder.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using Microsoft.Win32;

namespace MagiQpdSrv
{
    public static class QpdSrv
    {
        const string REG_KEY = "HKEY_CURRENT_USER\\Software\\QpdSrv";
        static readonly short[] s_lngIds = { 1512, 1513, 1515, 1528, 1539 };
        static readonly string[] s_lngCodes = { "en", "de", "fr", "ru", "zh" };
        static readonly string[] s_lngNames = { "English", "Deutsch", "Français", "Русский", "中文" };
        static readonly Dictionary<string, CQpdDb> s_index = new Dictionary<string, CQpdDb>();

        public static void init(string assemblyPath, string localFolder, string webFolder)
        {
            setContentFolder(localFolder);
            setWebAddress(webFolder);
        }

        public static void getContentFolder(ref string folder) { folder = regValue("ContentFolder"); }
        public static void setContentFolder(string folder) { Registry.SetValue(REG_KEY, "ContentFolder", folder ?? ""); }
        public static void getWebAddress(ref string addr) { addr = regValue("WebAddress"); }
        public static void setWebAddress(string addr) { Registry.SetValue(REG_KEY, "WebAddress", addr ?? ""); }

        /// Downloads are read from the web folder: key "mrvPreviews" gives <web folder>/mrvPreviews.
        public static bool getDownloadAddress(string key, ref string addr)
        {
            string web = webFolder();
            if (web == "") return false;
            addr = web + "/" + key;
            return true;
        }

        /// Only files on this machine (a path or a file: URI) are fetched.
        public static bool downloadFile(string url, ref MemoryStream data)
        {
            Uri u;
            string path = Uri.TryCreate(url, UriKind.Absolute, out u) ? (u.IsFile ? u.LocalPath : null) : url;
            if (path == null || !File.Exists(path)) return false;
            data = new MemoryStream(File.ReadAllBytes(path));
            return true;
        }

        public static void getAvailableUILanguageIds(ref short[] ids) { ids = (short[])s_lngIds.Clone(); }

        public static void getUILanguageName(short id, ref string name)
        {
            int i = Array.IndexOf(s_lngIds, id);
            name = i < 0 ? "" : s_lngNames[i];
        }

        public static short defaultUILanguage()
        {
            int i = Array.IndexOf(s_lngCodes, CultureInfo.CurrentUICulture.TwoLetterISOLanguageName);
            return s_lngIds[i < 0 ? 0 : i];
        }

        public static bool isContentIndexUpdateChecked()
        {
            string[] dl = null, del = null;
            return checkContentIndexUpdate(ref dl, ref del) && dl.Length == 0 && del.Length == 0;
        }

        /// Files new or changed since indexed are to be downloaded; entries whose file is gone, deleted.
        public static bool checkContentIndexUpdate(ref string[] downloadPaths, ref string[] deletePaths)
        {
            string folder = regValue("ContentFolder");
            if (folder == "" || !Directory.Exists(folder)) return false;
            folder = Path.GetFullPath(folder);
            lock (s_index)
            {
                downloadPaths = Directory.GetFiles(folder, "*.pdbx").Where(p => !s_index.ContainsKey(p) || s_index[p].stamp != File.GetLastWriteTimeUtc(p)).ToArray();
                deletePaths = s_index.Keys.Where(p => Path.GetDirectoryName(p) == folder.TrimEnd(Path.DirectorySeparatorChar) && !File.Exists(p)).ToArray();
            }
            return true;
        }

        public static void deleteContentIndexOf(string path)
        {
            lock (s_index) s_index.Remove(Path.GetFullPath(path));
        }

        public static void updateContentIndexOf(string path)
        {
            path = Path.GetFullPath(path);
            CQpdDb db = CQpdDb.load(path);
            lock (s_index) s_index[path] = db;
        }

        internal static string webFolder()
        {
            string addr = regValue("WebAddress");
            Uri u;
            return Uri.TryCreate(addr, UriKind.Absolute, out u) && u.IsFile ? u.LocalPath : addr;
        }

        internal static string contentFolder() { return regValue("ContentFolder"); }

        /// The databases of a folder, indexing files not yet indexed or changed; unreadable ones go to errors.
        internal static List<CQpdDb> databasesIn(string folder, List<string> errors)
        {
            List<CQpdDb> dbs = new List<CQpdDb>();
            if (folder == "" || !Directory.Exists(folder)) return dbs;
            foreach (string p in Directory.GetFiles(Path.GetFullPath(folder), "*.pdbx").OrderBy(p => p))
            {
                CQpdDb db;
                lock (s_index)
                {
                    if (!s_index.TryGetValue(p, out db) || db.stamp != File.GetLastWriteTimeUtc(p))
                        s_index[p] = db = CQpdDb.load(p);
                }
                if (db.root != null) dbs.Add(db);
                else errors.Add(db.error);
            }
            return dbs;
        }

        static string regValue(string name) { return Registry.GetValue(REG_KEY, name, "") as string ?? ""; }
    }

    /// One parsed database file; every element with a code is found by it.
    internal class CQpdDb
    {
        public string file, error;
        public DateTime stamp;
        public XmlElement root;
        public Dictionary<string, XmlElement> byCode = new Dictionary<string, XmlElement>();

        public static CQpdDb load(string path)
        {
            return load(File.ReadAllBytes(path), Path.GetFileName(path), File.GetLastWriteTimeUtc(path));
        }

        public static CQpdDb load(byte[] data, string file, DateTime stamp)
        {
            CQpdDb db = new CQpdDb { file = file, stamp = stamp };
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(new MemoryStream(data));
                if (doc.DocumentElement.Name != "database") throw new XmlException("The root element is not <database>");
                foreach (XmlElement e in doc.SelectNodes("//*[@code]")) db.byCode[e.GetAttribute("code")] = e;
                db.root = doc.DocumentElement;
            }
            catch (XmlException ex)
            {
                db.error = file + ": " + ex.Message;
            }
            return db;
        }
    }
}
