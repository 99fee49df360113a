/*
 * Tests for the product browser's search filters, threaded fetching, content indexing and tree
 * building, all run against .pdbx database files written to a temporary content folder. A static
 * constructor sets the browser settings, registers the shared searcher and attaches recording
 * handlers to the thread manager's messages. Each test calls useContent to write its files, point
 * the content folder at them and clear the recorded messages, and Dispose puts the original folder
 * back. Threaded calls go through run, which blocks until items arrive or a status-ending message
 * sets the shared event, so tests that reuse the event reset it between runs.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using MagiQpdSrv;
using QProductBrowse;
using QProductBrowse.Common;
using QProductBrowse.QProductBrowserForm;
using QProductBrowse.QProductBrowserForm.QProductBrowseThreading;
using QProductProperties;
using Xunit;

namespace Tests.ProductBrowse
{
    /// <summary>
    /// Runs the browser's searching, threading and tree code on database files (*.pdbx) written to a
    /// content folder of the product-database replacement.
    /// </summary>
    [Collection("ProductDatabase")]
    public class BrowseContentTests : IDisposable
    {
        /// <summary>
        /// The families are written AWG before ACD, so a sorted list showing ACD first proves the
        /// sorting; the Heating class has part class 1009 and must drop out when only 1001 is asked
        /// for.
        /// </summary>
        const string Acme = @"<database code='ACME' desc='Acme'>
  <group code='VENT' desc='Ventilation'><class code='AT' pc='1001' desc='Air terminals'>
    <family code='AWG' desc='Wall grille' install='W'><size code='AWG-300x150' conn='300x150' qv='30-90'/></family>
    <family code='ACD' desc='Ceiling diffuser' install='C'>
      <size code='ACD-100' conn='100' qv='5-25' dp='10-80'/><size code='ACD-125' conn='125' qv='10-40' dp='10-90'/></family>
  </class></group>
  <group code='HEAT' desc='Heating'><class code='RAD' pc='1009' desc='Radiators'><family code='RHP' desc='Radiator'><size code='RHP-22'/></family></class></group>
</database>";

        /// <summary>
        /// Static because the thread manager's handlers are attached once, in the static
        /// constructor, and keep writing to these same lists; useContent empties them before each
        /// test.
        /// </summary>
        static readonly List<string> s_status = new List<string>(), s_errors = new List<string>(), s_notices = new List<string>();
        /// <summary>
        /// Set by the items callback in run and by every error, notice or unhandled exception, so a
        /// wait ends on whichever answer comes first.
        /// </summary>
        static readonly ManualResetEvent s_done = new ManualResetEvent(false);

        /// <summary>
        /// As CQproductBrowser.show does before the dialog: the settings are set and the shared
        /// searcher registered; the dialog's handlers are replaced by recording ones.
        /// </summary>
        static BrowseContentTests()
        {
            // m_settings is private and static, so it is set through reflection; part classes 1001
            // and 1009 cover both classes in the Acme data.
            typeof(CQproductBrowser).GetField("m_settings", BindingFlags.NonPublic | BindingFlags.Static)
                .SetValue(null, new CBrowseSettings(new List<int> { 1001, 1009 }, CloudMode.Local));
            CQproductBrowser.registerProductSearcher(CProductSearchManager.instance.productSearcher);
            CThreadManager tm = CThreadManager.instance;
            tm.statusMessage += s => s_status.Add(s);
            tm.errorMessage += s => { s_errors.Add(s); s_done.Set(); };
            tm.noticeMessage += s => { s_notices.Add(s); s_done.Set(); };
            tm.unhandledException += e => { s_errors.Add(e.ToString()); s_done.Set(); };
        }

        /// <summary>
        /// m_savedFolder starts as an empty string because getContentFolder fills it through a ref
        /// parameter.
        /// </summary>
        string m_savedFolder = "", m_folder;

        public BrowseContentTests()
        {
            // xUnit builds a new instance for every test and calls Dispose after it, so each test
            // saves and restores the content folder on its own.
            QpdSrv.getContentFolder(ref m_savedFolder);
        }

        public void Dispose()
        {
            QpdSrv.setContentFolder(m_savedFolder);
            // m_folder stays null in tests that never call useContent, and then there is no folder
            // to delete.
            if (m_folder != null) Directory.Delete(m_folder, true);
        }

        /// <summary>
        /// The arguments come as pairs of file name and XML text; an odd count makes nameAndXml[i +
        /// 1] throw.
        /// </summary>
        void useContent(params string[] nameAndXml)
        {
            m_folder = Path.Combine(Path.GetTempPath(), "qpbtests_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(m_folder);
            for (int i = 0; i < nameAndXml.Length; i += 2)
                File.WriteAllText(Path.Combine(m_folder, nameAndXml[i]), nameAndXml[i + 1]);
            QpdSrv.setContentFolder(m_folder);
            // The searcher is shared between tests, so a filter left by an earlier test is cleared
            // here to keep it from narrowing the results.
            CProductSearchManager.instance.activeFilter = null;
            s_status.Clear();
            s_errors.Clear();
            s_notices.Clear();
            // A signal left from an earlier test would otherwise let the next run return before
            // its own answer.
            s_done.Reset();
        }

        /// <summary>
        /// Starts a threaded operation and waits for its items or for a message that ends it.
        /// </summary>
        static CProductSearchItem[] run(Action<psItemsHandler> start)
        {
            CProductSearchItem[] items = null;
            // items stays null when the run ends with a notice or an error; those tests check
            // s_notices or s_errors instead.
            start(psItems => { items = psItems; s_done.Set(); });
            // After ten seconds the assert fails the test so a lost answer cannot hang the run.
            Assert.True(s_done.WaitOne(10000));
            return items;
        }

        static string[] texts(TreeNodeCollection nodes) { return nodes.Cast<TreeNode>().Select(n => n.Text).ToArray(); }

        [Fact]
        public void SearchFilter_QuickTextReplacesCodeAndDescription()
        {
            CProductSearch ps = new CProductSearch();
            string text = "";
            // When the filter has quick text, code and description are dropped, so only the
            // scQuickText line is written.
            new CProductSearchFilter("diffuser") { code = "ACD", description = "Ceiling" }.applyTo(ps);
            ps.getFiltersAsText(ref text);
            Assert.Equal("scQuickText=diffuser", text);

            // Clears the searcher's filters so that the second expected text holds only what the
            // second filter sets.
            ps.resetFilters();
            new CProductSearchFilter("ACD", "Ceiling").applyTo(ps);
            ps.getFiltersAsText(ref text);
            // With no quick text, code and description each become a line of their own, joined by
            // "\n".
            Assert.Equal("scCode=ACD\nscDescription=Ceiling", text);
        }

        [Fact]
        public void SearchFilter_EncodesCriteriaWithTheCurrentUnits()
        {
            CProductSearchFilter filter = new CProductSearchFilter();
            filter.attributeFilter[1] = "Steel";
            filter.attributeFilter[2] = "";
            filter.installation = InstallationTypes.Ceiling;
            filter.connectionSize = new Size(0, 125);
            filter.isAdjustable = true;
            filter.flowAir = 35;
            filter.dpMaxAir = 50;
            filter.airLpA = 30;
            CProductSearch ps = new CProductSearch();
            string text = "";
            filter.applyTo(ps);
            ps.getFiltersAsText(ref text);
            // Attribute 2 has an empty value and is left out, so only "1|Steel" is sent; the other
            // criteria follow in a fixed order.
            Assert.Equal(new[] { "scAttributes=1|Steel", "scInstallationType=C", "scConnectionSize=1|0|1.0|125|0", "scIsAdjustable=1",
                "scAirFlow=10|35", "scAirPressureDrop=20|0|50", "scAirEmission=40|30" }, text.Split('\n'));

            // The criterion shows the unit its value is sent in.
            QProductBrowse.Common.CUnits.current.liqDpUnitId = unitId.uniBar;
            // The unit setting is shared by the whole browser, so finally puts kPa back for the
            // tests that run later.
            try { Assert.Equal("bar", new CSearchProperty(ePropertyTypes.LiquidDpRange).DisplayUnit); }
            finally { QProductBrowse.Common.CUnits.current.liqDpUnitId = unitId.uniKPa; }
        }

        [Fact]
        public void Show_FirstUseWithoutLocalFolderSearchesTheCloud()
        {
            useContent("acme.pdbx", Acme);
            string savedWeb = "";
            QpdSrv.getWebAddress(ref savedWeb);
            FieldInfo settingsField = typeof(CQproductBrowser).GetField("m_settings", BindingFlags.NonPublic | BindingFlags.Static);
            object savedSettings = settingsField.GetValue(null);
            CProductSearch ps = CProductSearchManager.instance.productSearcher;
            try
            {
                // With the local content folder emptied, show has to fall back to the settings'
                // webFolder, which here is the temporary folder holding acme.pdbx.
                QpdSrv.setContentFolder("");
                // The dialog itself needs WPF and stops the call here.
                Assert.ThrowsAny<Exception>(() => CQproductBrowser.show(new CBrowseSettings(new List<int> { 1001 }, CloudMode.Local) { webFolder = m_folder }));
                CProductSearchItem[] dbs = new CProductSearchItem[0];
                ps.getManufacturerNodes(ref dbs);
                // The manufacturer list now comes from the web folder and holds the single Acme
                // database.
                Assert.Equal(new[] { "Acme" }, dbs.Select(i => i.desc));
            }
            finally
            {
                // show changes the web address, the settings and the searcher's registration, so
                // all three are put back for the tests that follow.
                QpdSrv.setWebAddress(savedWeb);
                settingsField.SetValue(null, savedSettings);
                CQproductBrowser.unRegisterProductSearcher(ps);
                CQproductBrowser.registerProductSearcher(ps);
            }
        }

        [Fact]
        public void PropertyItems_NeedTheUserDatabaseAndCopySizeItems()
        {
            useContent("acme.pdbx", Acme);
            CProductSearch ps = CProductSearchManager.instance.productSearcher;
            try
            {
                ProductPropertiesConf missing = new ProductPropertiesConf(Path.Combine(m_folder, "missing.pdbx"), partClassId.pcAirTerminal, 0);
                // The configuration names a file that does not exist, so sizeProperties gives
                // false.
                Assert.False(CProductProperties.sizeProperties(null, missing, "ACD", "ACD-100", null));

                new ProductPropertiesConf(Path.Combine(m_folder, "acme.pdbx"), partClassId.pcAirTerminal, 0).applyTo(ps);
                CProductPropertiesItem size = CProductPropertiesItemFactory.createItem(partClassId.pcAirTerminal, "ACD", "ACD-100", null, null);
                CProductPropertiesItem copy = CProductPropertiesItemFactory.createItem(partClassId.pcAirTerminal, "ACD", "ACD-125", null, null);
                // copyFrom takes the product item along, so the copy made for ACD-125 then reports
                // the code ACD-100.
                copy.copyFrom(size);
                Assert.Equal("ACD-100", copy.productItem.code);
            }
            finally
            {
                // applyTo has changed the shared searcher, so it is registered again from scratch.
                CQproductBrowser.unRegisterProductSearcher(ps);
                CQproductBrowser.registerProductSearcher(ps);
            }
        }

        [Fact]
        public void ThreadManager_FetchesTreeWithOneClassAndSortedListItems()
        {
            useContent("acme.pdbx", Acme);
            // Restricting the part class to 1001 leaves only Air terminals; the Radiators class,
            // 1009, is not returned.
            CProductSearchManager.instance.PartClassId = "1001";
            CProductSearchItem[] roots = run(d => CThreadManager.instance.fetchTreeItemsWithOneClass(d));
            Assert.Equal(new[] { "Air terminals" }, roots.Select(i => i.desc));

            // The first run has left s_done set; without this reset the second run would return at
            // once with null items.
            s_done.Reset();
            // The id is built by hand in the same semicolon-separated form the searcher gives its
            // class items.
            CProductSearchItem airTerminals = new CProductSearchItem { id = "class;acme.pdbx;1001;0;AT;" };
            CProductSearchItem[] families = run(d => CThreadManager.instance.fetchListItems(airTerminals, d));
            Assert.Equal(new[] { "ACD", "AWG" }, families.Select(i => i.code));
        }

        [Theory]
        [InlineData(2, "Ceiling", "", "ACD")]
        [InlineData(2, "Nothing", "notice", "No products found")]
        [InlineData(301, "Fam", "error", "More than 100 search results found. Please update the criteria to return a more accurate result. (301/300)")]
        [InlineData(-1, "Fam", "error", "Error occurred during browsing. 1")]
        public void ThreadManager_SearchResultsAndTheirAnswers(int families, string quickText, string answer, string expected)
        {
            // Builds the given number of "Fam" families plus one ACD family; Math.Max keeps the
            // range at zero for the -1 row.
            string xml = "<database code='GEN' desc='Generic'><group code='G' desc='G'><class code='C' pc='1001' desc='C'>"
                + string.Concat(Enumerable.Range(0, Math.Max(families, 0)).Select(i => "<family code='Fam" + i + "' desc='Fam'><size code='S" + i + "'/></family>"))
                + "<family code='ACD' desc='Ceiling diffuser'><size code='ACD-100'/></family></class></group></database>";
            // For the -1 row only "<database" is written; the file cannot be parsed and the search
            // ends with the browsing error.
            useContent("gen.pdbx", families < 0 ? "<database" : xml);
            CProductSearchItem[] found = run(d => CThreadManager.instance.fetchSearchResults(new CProductSearchFilter(quickText), d));
            // An empty answer means results are expected: "Ceiling" matches only ACD's description
            // "Ceiling diffuser". Otherwise the single recorded notice or error must equal the
            // expected text; with 301 matches the message shows 301/300.
            if (answer == "")
                Assert.Equal(new[] { expected }, found.Select(i => i.code));
            else
                Assert.Equal(new[] { expected }, answer == "notice" ? s_notices : s_errors);
        }

        [Fact]
        public void ThreadManager_UpdatesContentIndexOnlyWhenFilesChanged()
        {
            const string updating = "Updating index data... Please wait.. ";
            ManualResetEvent updated = new ManualResetEvent(false);
            Action update = () =>
            {
                updated.Reset();
                CThreadManager.instance.contentIndexUpdate((s, e) => updated.Set());
                Assert.True(updated.WaitOne(10000));
            };
            useContent("acme.pdbx", Acme);
            update();
            // The first update indexes the new file and reports two progress lines, one ending in
            // "|" and one in "/", then "Empty".
            Assert.Equal(new[] { updating + "|", updating + "/", "Empty" }, s_status);

            s_status.Clear();
            // The files have not changed since the last index, so the second update reports
            // nothing.
            update();
            Assert.Empty(s_status);

            // A content folder that does not exist makes the update fail with "Indexing failed."
            QpdSrv.setContentFolder(Path.Combine(m_folder, "missing"));
            update();
            Assert.Equal(new[] { "Indexing failed." }, s_errors);
        }

        [Fact]
        public void TreeControl_FillsDraftNodesOnExpandAndMergesByName()
        {
            useContent("acme.pdbx", Acme);
            CProductSearchItem[] dbs = new CProductSearchItem[0];
            CProductSearchManager.instance.productSearcher.getManufacturerNodes(ref dbs);
            TreeView tv = new TreeView();
            CProductTreeControl tree = new CProductTreeControl(tv);
            // The same manufacturer item is added twice; the single "Acme" node shows that nodes
            // with the same name are merged.
            for (int i = 0; i < 2; ++i)
                CQproductBrowser.prItemFactory.createProductBrowseItem(partClassId.pcAirTerminal, dbs[0], bi => { bi.draft = true; tree.addNode(bi); });

            Assert.Equal(new[] { "Acme" }, texts(tv.Nodes));
            TreeNode vent = tv.Nodes[0].Nodes[0];
            Assert.Equal(new[] { "Ventilation", "Heating" }, texts(tv.Nodes[0].Nodes));
            Assert.Equal(new[] { "Air terminals" }, texts(vent.Nodes));
            // The class node is already there under Ventilation, but the group is still flagged as
            // a draft.
            Assert.True(((CProductTreeNode)vent).draft);

            // Expanding fills the draft node and clears its flag; the class is not added a second
            // time.
            vent.Expand();
            Assert.False(((CProductTreeNode)vent).draft);
            Assert.Equal(new[] { "Air terminals" }, texts(vent.Nodes));
            // find by item id returns the very node that sits in the tree.
            Assert.Same(vent.Nodes[0], tree.find("class;acme.pdbx;1001;0;AT;"));
        }

        [Fact]
        public void CategorizedTreeControl_GroupsDatabasesByFileNameCategory()
        {
            string generic = Acme.Replace("Acme", "Generic");
            // The "mc_generic" and "mc_standard" file names put their databases into the Generic
            // and Standard categories; acme.pdbx falls under the manufacturer category.
            useContent("acme.pdbx", Acme, "mc_generic_air.pdbx", generic, "mc_standard_air.pdbx", generic.Replace("Generic", "Standard"));
            CProductSearchItem[] dbs = new CProductSearchItem[0];
            CProductSearchManager.instance.productSearcher.getManufacturerNodes(ref dbs);
            TreeView tv = new TreeView();
            CCategorizedProductTreeControl tree = new CCategorizedProductTreeControl(tv);
            foreach (CProductSearchItem db in dbs)
                CQproductBrowser.prItemFactory.createProductBrowseItem(partClassId.PC_JET_TERMINAL, db, bi => { bi.draft = true; tree.addNode(bi); });
            // These two top-level nodes have no children and are gone after sort, as the
            // three-entry result shows.
            tv.Nodes.Add("Empty group 1");
            tv.Nodes.Add("Empty group 2");
            tree.sort();

            // The category names end with a space.
            Assert.Equal(new[] { "Generic products ", "Manufacturer products ", "Standard products " }, texts(tv.Nodes));
            // Under the Generic category the database's groups appear directly and sorted, Heating
            // before Ventilation, while under Manufacturer products the database itself, Acme, is
            // the child.
            Assert.Equal(new[] { "Heating", "Ventilation" }, texts(tv.Nodes[0].Nodes));
            Assert.Equal(new[] { "Acme" }, texts(tv.Nodes[1].Nodes));
        }

        [Fact]
        public void SizeItemVM_SizeTreeSplitsCodesAndJoinsSingleChains()
        {
            useContent("acme.pdbx", "<database code='A' desc='A'><group code='G' desc='G'><class code='C' pc='1001' desc='C'><family code='F' desc='F'>"
                + string.Concat(new[] { "A-100-50", "A-100-60", "A-200-150", "B", "D-10-20", "D-10-30" }.Select(c => "<size code='" + c + "'/>"))
                + "</family></class></group></database>");
            CProductSearchItem family = new CProductSearchItem { id = "family;acme.pdbx;1001;0;F;" };
            CProductSearchItem[] sizes = new CProductSearchItem[0];
            CProductSearchManager.instance.productSearcher.getSizeNodesOf(ref family, ref sizes);

            CSizeItem root = CSizeItemVM.GetSizeTree(sizes, null);
            Func<CSizeItem, string> show = null;
            // Writes each node as Name(children) or, for a leaf, Name=size code, so the whole tree
            // fits in one string.
            show = si => si.Name + (si.Items.Count > 0 ? "(" + string.Join(",", si.Items.Select(show)) + ")" : "=" + si.Product.code);
            // Codes are split at "-" and shared parts are merged: A-100-50 and A-100-60 give
            // A(100(50,60)); A-200-150 is the only code under A-200, so that chain is joined into
            // "200-150"; D has the single child 10, so it becomes "D-10" with 20 and 30 below it.
            Assert.Equal("ROOT(A(100(50=A-100-50,60=A-100-60),200-150=A-200-150),B=B,D-10(20=D-10-20,30=D-10-30))", show(root));
        }
    }
}
