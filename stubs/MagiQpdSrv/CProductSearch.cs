// Replacement for the product-database library (MagiQpdSrv): navigation, search, product data and the
// selection buffer over the database files of the chosen data source (content folder, web folder or a
// user database). Performance data is read from plain attributes; the calculators are stand-ins.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using qdll_shape_3d_wrapper_fw40;

namespace MagiQpdSrv
{
    public class CProductSearch : IDisposable
    {
        dataSourceIds m_src = dataSourceIds.wspLocal;
        partClassId[] m_pcs = new partClassId[0];
        string m_market = "", m_errMsg = "";
        int m_lng = 1512, m_err;
        CQpdDb m_userDb;
        List<KeyValuePair<searchCriteriaId, string>> m_filters = new List<KeyValuePair<searchCriteriaId, string>>();
        static CQpdDb s_selDb;
        static XmlElement s_selFamily, s_selSize;

        public void Dispose() { m_userDb = null; }

        //***************************************************************************** settings
        public void setApplicationSymbol(string symbol) { }
        public void setDataSource(dataSourceIds src) { m_src = src; }
        public void setPcs(partClassId[] pcs) { m_pcs = pcs; }
        public void setPc(partClassId pc) { m_pcs = new[] { pc }; }
        public void setMarketArea(string code) { m_market = code ?? ""; }
        public void setDescriptionLng(int lngId) { m_lng = lngId; }
        public void setQmodelMaxVersionId(short id) { }

        public bool setUserDb(ref MemoryStream db) { return setUserDb(CQpdDb.load(db.ToArray(), "userdb.pdbx", DateTime.UtcNow)); }
        public bool setUserDb(string dbPath) { return File.Exists(dbPath) && setUserDb(CQpdDb.load(dbPath)); }

        bool setUserDb(CQpdDb db)
        {
            m_userDb = db.root != null ? db : null;
            if (m_userDb == null) setError(1, db.error);
            return m_userDb != null;
        }

        //***************************************************************************** filters
        public void resetFilters() { m_filters.Clear(); }
        public void addFilter(searchCriteriaId id, string value) { m_filters.Add(new KeyValuePair<searchCriteriaId, string>(id, value)); }

        /// One filter a line: criterion name '=' value.
        public void getFiltersAsText(ref string filters) { filters = string.Join("\n", m_filters.Select(f => f.Key + "=" + f.Value)); }

        public bool setFiltersFromText(string filters)
        {
            foreach (string line in filters.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int i = line.IndexOf('=');
                searchCriteriaId id;
                if (i < 0 || !Enum.TryParse(line.Substring(0, i), out id)) return false;
                addFilter(id, line.Substring(i + 1));
            }
            return true;
        }

        //***************************************************************************** navigation
        public void getManufacturerNodes(ref CProductSearchItem[] items)
        {
            items = databases(null).Where(db => visible(db.root, db)).Select(db => item(db.root, db)).ToArray();
        }

        public void getDisciplineNodes(ref CProductSearchItem[] items)
        {
            List<CProductSearchItem> l = new List<CProductSearchItem>();
            foreach (CQpdDb db in databases(null))
                l.AddRange(kids(db.root).Where(e => e.Name == "group" && visible(e, db)).Select(e => item(e, db)));
            items = l.ToArray();
        }

        public void getSubNodesOf(ref CProductSearchItem parent, ref CProductSearchItem[] children)
        {
            CQpdDb db;
            XmlElement e = find(parent, out db);
            children = e == null ? new CProductSearchItem[0] : kids(e).Where(k => visible(k, db)).Select(k => item(k, db)).ToArray();
        }

        public bool getSizeNodesOf(ref CProductSearchItem family, ref CProductSearchItem[] sizes)
        {
            CQpdDb db;
            XmlElement e = find(family, out db);
            if (e == null) return false;
            sizes = e.GetElementsByTagName("size").Cast<XmlElement>().Where(s => visible(s, db)).Select(s => item(s, db)).ToArray();
            return true;
        }

        public bool getOwnerAndSiblingNodesOf(ref CProductSearchItem item, ref CProductSearchItem owner, ref CProductSearchItem[] siblings)
        {
            CQpdDb db;
            XmlElement e = find(item, out db);
            if (e == null || e == db.root) return false;
            XmlElement p = (XmlElement)e.ParentNode;
            owner = this.item(p, db);
            siblings = kids(p).Where(k => visible(k, db)).Select(k => this.item(k, db)).ToArray();
            return true;
        }

        public bool getFamilyNodeOf(ref CProductSearchItem size, ref CProductSearchItem family)
        {
            CQpdDb db;
            XmlElement e = find(size, out db);
            if (e == null || e.Name != "size") return false;
            family = item((XmlElement)e.ParentNode, db);
            return true;
        }

        public void buildFamilyNodeOf(ref CProductSearchItem size, ref CProductSearchItem family)
        {
            CProductSearchItem f = null;
            family = getFamilyNodeOf(ref size, ref f) ? f : null;
        }

        public bool checkFamilyNode(ref CProductSearchItem family) { return check(ref family); }
        public bool checkSizeNode(ref CProductSearchItem size) { return check(ref size); }
        public bool checkSizeNode(ref CProductSearchItem size, ref CConnectionSize cs) { return check(ref size) && getConnectionSizeOf(ref size, ref cs); }

        bool check(ref CProductSearchItem psi)
        {
            CQpdDb db;
            XmlElement e = find(psi, out db);
            if (e != null) psi = item(e, db);
            return e != null;
        }

        //***************************************************************************** search
        /// numResults: 0 ok, -1 a database could not be read, otherwise the number of families found
        /// when it exceeds maxResults (result then stays as it was).
        public void getFamiliesInCriterias(ref CProductSearchItem[] result, int maxResults, ref int numResults)
        {
            List<string> errors = new List<string>();
            List<CProductSearchItem> found = new List<CProductSearchItem>();
            foreach (CQpdDb db in databases(errors))
                found.AddRange(db.root.GetElementsByTagName("family").Cast<XmlElement>().Where(f => visible(f, db)).Select(f => item(f, db)));
            if (errors.Count > 0)
            {
                setError(1, string.Join("\n", errors));
                numResults = -1;
            }
            else if (found.Count > maxResults)
            {
                setError(3, "More than " + maxResults + " results");
                numResults = found.Count;
            }
            else
            {
                result = found.ToArray();
                numResults = 0;
            }
        }

        public int getLastError(ref string msg)
        {
            msg = m_errMsg;
            return m_err;
        }

        //***************************************************************************** product data
        public bool getConnectionSizeOf(ref CProductSearchItem item, ref CConnectionSize cs)
        {
            CQpdDb db;
            XmlElement e = find(item, out db);
            string[] c = e == null ? new[] { "" } : attr(e, "conn").Split('x');
            if (c[0] == "") return false;
            cs.rectangular = c.Length > 1;
            cs.width = (float)num(c[0]);
            cs.height = (float)num(c[c.Length - 1]);
            return true;
        }

        public bool getProductGeometry(ref CProductSearchItem item, ref C3dGeometry geom) { return false; }

        /// The item's own properties, then those of its owners up to the family that it does not override.
        public bool getProductPropertiesInfo(ref CProductSearchItem item, ref CPropertyItem[] props)
        {
            CQpdDb db;
            XmlElement e = find(item, out db);
            if (e == null) return false;
            List<string> ids = new List<string>();
            List<CPropertyItem> l = new List<CPropertyItem>();
            for (; e.Name == "size" || e.Name == "subfamily" || e.Name == "family"; e = (XmlElement)e.ParentNode)
                foreach (XmlElement p in e.SelectNodes("prop"))
                    if (!ids.Contains(p.GetAttribute("id")))
                    {
                        ids.Add(p.GetAttribute("id"));
                        l.Add(new CPropertyItem { desc = desc(p), txtValue = p.InnerText });
                    }
            props = l.ToArray();
            return true;
        }

        public bool checkAdditionalToolAvailable(ref CProductSearchItem item, ref bool hasWebLink, ref bool hasDesignSoftware)
        {
            CQpdDb db;
            XmlElement e = find(item, out db);
            if (e == null) return false;
            hasWebLink = attr(e, "web") != "";
            hasDesignSoftware = attr(e, "design") != "";
            return true;
        }

        public void startWebBrowser(ref CProductSearchItem item) { startTool(item, "web"); }
        public void startDesignSoftware(ref CProductSearchItem item) { startTool(item, "design"); }

        void startTool(CProductSearchItem item, string tool)
        {
            CQpdDb db;
            XmlElement e = find(item, out db);
            if (e != null && attr(e, tool) != "") Process.Start(attr(e, tool));
        }

        // The calculators are stand-ins without curves, so nothing is loaded into them.
        public void getAsFlowProduct(ref CProductSearchItem item, ref CFlowProductCalculator calc) { }
        public void getAsRadiatorProduct(ref CProductSearchItem item, ref CRadiatorCalculator calc) { }
        public void getAsAHUProduct(ref CProductSearchItem item, ref CAHUCalculator calc) { }
        public void getAsPumpProduct(ref CProductSearchItem item, ref CPumpCalculator calc) { }

        //***************************************************************************** selection buffer
        /// Buffers the family (or subfamily) of the item; a size buffered earlier is dropped.
        public bool saveFamilyToSelectionBuffer(ref CProductSearchItem item)
        {
            CQpdDb db;
            XmlElement e = find(item, out db);
            if (e != null && e.Name == "size") e = (XmlElement)e.ParentNode;
            if (e == null || (e.Name != "family" && e.Name != "subfamily")) return setError(2, "No family to select");
            s_selDb = db;
            s_selFamily = e;
            s_selSize = null;
            return true;
        }

        public bool saveSizeToSelectionBuffer(ref CProductSearchItem item)
        {
            CQpdDb db;
            XmlElement e = find(item, out db);
            if (e == null || e.Name != "size") return setError(2, "No size to select");
            s_selDb = db;
            s_selFamily = (XmlElement)e.ParentNode;
            s_selSize = e;
            return true;
        }

        /// type 1 hands back the buffered family with all its nodes, type 2 the buffered size alone; the
        /// database holds the owners of the product with their properties. type becomes 0 when nothing
        /// is buffered.
        public static void getSelectedProduct(ref int type, ref string name, ref MemoryStream db)
        {
            XmlElement sel = type == 2 ? s_selSize : s_selFamily;
            if (sel == null)
            {
                type = 0;
                return;
            }
            XmlDocument doc = new XmlDocument();
            XmlNode to = doc;
            foreach (XmlElement owner in ownersOf(sel).Reverse())
            {
                XmlElement c = (XmlElement)doc.ImportNode(owner, false);
                foreach (XmlElement p in owner.SelectNodes("prop")) c.AppendChild(doc.ImportNode(p, true));
                to = to.AppendChild(c);
            }
            to.AppendChild(doc.ImportNode(sel, true));
            db = new MemoryStream();
            doc.Save(db);
            db.Position = 0;
            name = s_selDb.file;
        }

        //***************************************************************************** private
        static IEnumerable<XmlElement> ownersOf(XmlElement e)
        {
            for (XmlElement o = e.ParentNode as XmlElement; o != null; o = o.ParentNode as XmlElement) yield return o;
        }

        static IEnumerable<XmlElement> kids(XmlElement e) { return e.ChildNodes.OfType<XmlElement>().Where(k => k.Name != "prop"); }

        /// The nearest value given on the element or its owners.
        static string attr(XmlElement e, string name)
        {
            for (; e != null; e = e.ParentNode as XmlElement)
                if (e.HasAttribute(name)) return e.GetAttribute(name);
            return "";
        }

        static double num(string s)
        {
            double v;
            return double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : double.NaN;
        }

        /// Filter values are written in the current culture.
        static double numText(string s)
        {
            double v;
            return double.TryParse(s, NumberStyles.Float, CultureInfo.CurrentCulture, out v) ? v : num(s);
        }

        string desc(XmlElement e)
        {
            string d = e.GetAttribute("desc" + m_lng);
            return d != "" ? d : e.GetAttribute("desc");
        }

        bool setError(int code, string msg)
        {
            m_err = code;
            m_errMsg = msg;
            return false;
        }

        List<CQpdDb> databases(List<string> errors)
        {
            if (m_src == dataSourceIds.DS_DOWNLOAD) return m_userDb == null ? new List<CQpdDb>() : new List<CQpdDb> { m_userDb };
            return QpdSrv.databasesIn(m_src == dataSourceIds.wspCloud ? QpdSrv.webFolder() : QpdSrv.contentFolder(), errors ?? new List<string>());
        }

        CProductSearchItem item(XmlElement e, CQpdDb db)
        {
            string code = e.GetAttribute("code");
            string family = e.Name == "size" ? ((XmlElement)e.ParentNode).GetAttribute("code") : code;
            return new CProductSearchItem
            {
                id = e.Name + ";" + db.file + ";" + attr(e, "pc") + ";0;" + family + ";" + (e.Name == "size" ? code : ""),
                code = code,
                desc = desc(e),
                m_hasSub = kids(e).Any(),
                m_calc = attr(e, "calc")
            };
        }

        /// Finds the element of an item by its id; items made by initSizeItem / initFamilyItem name no database.
        XmlElement find(CProductSearchItem psi, out CQpdDb db)
        {
            db = null;
            if (psi == null) return null;
            string kind = psi.field(0), file = psi.field(1), family = psi.field(4);
            partClassId pc = psi.pcId();
            foreach (CQpdDb d in databases(null))
            {
                XmlElement e = kind == "database" ? d.root : null;
                if (e == null && !d.byCode.TryGetValue(kind == "size" ? psi.field(5) : family, out e)) continue;
                if ((file != "" && file != d.file) || (pc != partClassId.pcInvalid && attr(e, "pc") != ((int)pc).ToString())) continue;
                bool kindOk = kind == "family" || kind == "subfamily" ? e.Name == "family" || e.Name == "subfamily" : e.Name == kind;
                if (kindOk && (kind != "size" || family == "" || ((XmlElement)e.ParentNode).GetAttribute("code") == family))
                {
                    db = d;
                    return e;
                }
            }
            setError(2, "Product not found: " + psi.id);
            return null;
        }

        /// A node is shown when it is sold in the market area and a product at its end (a size, or a
        /// family or subfamily without sizes) is in the part classes and passes every filter.
        bool visible(XmlElement e, CQpdDb db)
        {
            string market = attr(e, "market");
            if (m_market != "" && market != "" && !market.Split(' ').Contains(m_market)) return false;
            List<XmlElement> k = kids(e).ToList();
            if (k.Count > 0) return k.Any(c => visible(c, db));
            if (e.Name != "size" && e.Name != "family" && e.Name != "subfamily") return false;
            int pc;
            int.TryParse(attr(e, "pc"), out pc);
            return (m_pcs.Length == 0 || m_pcs.Contains((partClassId)pc)) && m_filters.All(f => passes(f.Key, f.Value, e, db));
        }

        bool passes(searchCriteriaId id, string value, XmlElement e, CQpdDb db)
        {
            string[] v = value.Split('|');
            Func<int, double> val = i => i < v.Length ? CUnits.toModel((unitId)(int)num(v[0]), numText(v[i])) : double.NaN;
            Func<string, double> lo = a => num(attr(e, a).Split('-')[0]);
            Func<string, double> hi = a => num(attr(e, a).Split('-').Last());
            IEnumerable<XmlElement> path = new[] { e }.Concat(ownersOf(e)).TakeWhile(o => o.Name == "size" || o.Name == "subfamily" || o.Name == "family");
            Func<string, bool> has = s => s.IndexOf(value, StringComparison.OrdinalIgnoreCase) >= 0;
            switch (id)
            {
                case searchCriteriaId.scManufacturer: return has(desc(db.root)) || has(db.root.GetAttribute("code"));
                case searchCriteriaId.scCode: return path.Any(o => has(o.GetAttribute("code")));
                case searchCriteriaId.scDescription: return path.Any(o => has(desc(o)));
                case searchCriteriaId.scQuickText: return path.Any(o => has(o.GetAttribute("code")) || has(desc(o)));
                case searchCriteriaId.scAttributes:
                    return path.Any(o => o.SelectNodes("prop").Cast<XmlElement>().Any(p => p.GetAttribute("id") == v[0]
                        && string.Equals(p.InnerText, value.Substring(v[0].Length + 1), StringComparison.OrdinalIgnoreCase)));
                case searchCriteriaId.scInstallationType: return attr(e, "install").Contains(value);
                case searchCriteriaId.scIsAdjustable: return attr(e, "adjustable") == value;
                case searchCriteriaId.scIpType: return attr(e, "iptype") == value;
                case searchCriteriaId.scIpMagnitude:
                    double ip = num(attr(e, "ip")), want = num(v.Last());
                    return v[0] == "1" ? ip >= want : v[0] == "2" ? ip <= want : ip == want;
                case searchCriteriaId.scConnectionSize:
                    string[] c = attr(e, "conn").Split('x');
                    return (c.Length > 1) == (v[1] == "1") && Math.Abs(num(c[0]) - val(3)) < 0.5 && Math.Abs(num(c.Last()) - (c.Length > 1 ? val(4) : val(3))) < 0.5;
                case searchCriteriaId.scProductLength: return num(attr(e, "length")) <= val(3);
                case searchCriteriaId.scProductHeight: return num(attr(e, "height")) <= val(3);
                case searchCriteriaId.scProductWidth: return num(attr(e, "width")) <= val(3);
                case searchCriteriaId.scAirFlow:
                case searchCriteriaId.scLiqFlow: return lo("qv") <= val(1) && val(1) <= hi("qv");
                case searchCriteriaId.scAirPressureDrop:
                case searchCriteriaId.scLiqPressureDrop: return hi("dp") >= val(1) && (val(2) <= 0 || lo("dp") <= val(2));
                case searchCriteriaId.scAirEmission: return num(attr(e, "lpa")) <= val(1);
            }
            return true;
        }
    }
}
