/*
 * Drives the add-in's configurator and DXF commands end to end against an in-process HTTP service,
 * started once per run on a free loopback port and handed the temp site folder. Each test writes
 * the files the service should return and points the plugin's registry settings at the service. It
 * then runs a command or a CMcConn call and checks placed instances, the new tail of the
 * statistics log and return values. Modal dialogs are driven by a WinForms timer armed before the
 * call, so the test thread never blocks on them. The registry values, the site folder and the
 * service are shared by every test.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Microsoft.Win32;
using Welvidor.CaltaLio;
using Xunit;
using StatsClient = MagiCADPluginStatistics.MagiCADPluginStatistics;

namespace Tests.WelvidorCaltaLio
{
    // Runs the 004 commands against the host stand-in; the configurator service is the WebConfigurator stand-in on loopback.
    public class CaltaLioTests
    {
        const string SETTINGS = @"HKEY_CURRENT_USER\Software\Quavevel Group\Quavevel Group Revit plugin\General\Settings";
        const string ACON_SETTINGS = @"HKEY_CURRENT_USER\Software\CaltaLio\CaltaLio Revit plugin\General\Settings";
        const string DXF = "0\nSECTION\n2\nENTITIES\n0\nLINE\n8\n0\n10\n0\n20\n0\n30\n0\n11\n600\n21\n0\n31\n0\n0\nENDSEC\n0\nEOF\n";
        const string OPTIONAL = "<CnPh>850</CnPh><HnPh>620</HnPh><CnDp>12.5</CnDp><HnDp>8.1</HnDp><CnQv>0.041</CnQv><HnQv>0.015</HnQv>";
        /// <summary>
        /// Passed to the service as its last start argument; tests drop here the files they expect
        /// it to return.
        /// </summary>
        static readonly string Site = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "caltalio_site")).FullName;
        /// <summary>
        /// Must stay below Site: static initialisers run in textual order and startServer reads
        /// Site, so swapping the two would hand the service a null folder.
        /// </summary>
        static readonly string Server = startServer();

        static string startServer()
        {
            // A shadow-copying runner loads the add-in away from the configurator program that lies beside it.
            string addinDir = Path.GetDirectoryName(typeof(CMcConn).Assembly.Location);
            // Copies only when missing, since File.Copy without overwrite throws if the target
            // already exists on a later run.
            if (!File.Exists(Path.Combine(addinDir, "WebConfigurator.exe")))
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "WebConfigurator.exe"), Path.Combine(addinDir, "WebConfigurator.exe"));
            // Binding port 0 lets the OS choose a free port; the listener is stopped again before
            // the service starts so the service can take that port.
            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            string prefix = "http://127.0.0.1:" + ((IPEndPoint)free.LocalEndpoint).Port + "/";
            string[] args = { "/serve", prefix, Site };
            free.Stop();
            // A background thread, so the never-ending service loop does not keep the test process
            // alive after the run.
            new Thread(() => WebConfigurator.Program.Main(args)) { IsBackground = true }.Start();
            // Polls at most 50 times with 100 ms gaps, about 5 seconds; the prefix is returned
            // even if the service never answered, so failures surface in the tests rather than in
            // this initialiser.
            for (int i = 0; i < 50 && !answers(prefix); i++)
                Thread.Sleep(100);
            return prefix;
        }

        static bool answers(string url)
        {
            // Any HTTP reply counts as up, including an error status such as 404; only a
            // WebException with no response, like a refused connection, means not ready yet.
            try { new WebClient().DownloadString(url); }
            catch (WebException e) { return e.Response != null; }
            return true;
        }

        /// <summary>
        /// Two variants, the second marked selected; the optional elements are inserted into the
        /// selected variant only.
        /// </summary>
        static string result(string optional)
        {
            return "<Result><family><Class>ChilledBeam</Class><variant><ProductID>CB-1800</ProductID><Qv>0.052</Qv></variant>" +
                   "<variant selected='1'><ProductID>CB-1200</ProductID><Qv>0.035</Qv>" + optional + "</variant></family></Result>";
        }

        static UIDocument newDocument()
        {
            UIApplication uiApp = new UIApplication(new Autodesk.Revit.ApplicationServices.Application());
            uiApp.ActiveUIDocument = new UIDocument(uiApp, new Document(uiApp.Application));
            return uiApp.ActiveUIDocument;
        }

        static Result execute(IExternalCommand command, UIDocument uiDoc)
        {
            string message = "";
            return command.Execute(new ExternalCommandData(uiDoc.Application), ref message, new ElementSet());
        }

        /// <summary>
        /// Pairs with statsLength: it skips the bytes logged before the command so assertions see
        /// only the new lines; it throws if the log file still does not exist.
        /// </summary>
        static string statsSince(long length)
        {
            using (FileStream log = File.OpenRead(StatsClient.LogFile))
            {
                log.Seek(length, SeekOrigin.Begin);
                return new StreamReader(log).ReadToEnd();
            }
        }

        static long statsLength()
        {
            // A missing log counts as length 0, so a first run reads the whole file afterwards.
            return File.Exists(StatsClient.LogFile) ? new FileInfo(StatsClient.LogFile).Length : 0;
        }

        // Acts on the next modal window of type T from inside its message loop.
        static void whenShown<T>(Action<T> act) where T : Form
        {
            // A WinForms timer ticks on the creating thread's message loop, which a modal dialog
            // keeps pumping, so the tick runs while ShowDialog blocks; it must be armed before the
            // command, and it acts once and then stops. If no such form ever opens, it keeps
            // ticking.
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                T form = System.Windows.Forms.Application.OpenForms.OfType<T>().FirstOrDefault();
                if (form == null)
                    return;
                timer.Stop();
                act(form);
            };
            timer.Start();
        }

        static void setUrls(string responsePath)
        {
            Registry.SetValue(SETTINGS, "SelectConfiguratorURL", Server + "configurator/");
            Registry.SetValue(SETTINGS, "SelectConfiguratorResponseURL", Server + responsePath);
        }

        // A connection whose session result (posted to the service) has been fetched through the given response path.
        static CMcConn fetched(string responsePath, string sessionResult, bool expected = true)
        {
            setUrls(responsePath);
            CMcConn connection = new CMcConn();
            Assert.True(connection.initialize("ChilledBeams"));
            // Posts the result under this connection's session ID before reading it back, so
            // getResultsFromConfigurator has something to fetch.
            new WebClient().UploadString(Server + "?sessionID=" + connection.sessionID(), sessionResult);
            Assert.Equal(expected, connection.getResultsFromConfigurator());
            return connection;
        }

        //*** jobs
        [Fact]
        public void ConfiguratorCommandPlacesTheSelectedProduct()
        {
            // Without the selected marker, CB-1800, the first variant, is the product expected to
            // be placed.
            File.WriteAllText(Path.Combine(Site, "ChilledBeams.xml"), result("").Replace(" selected='1'", ""));
            setUrls("api/GetSessionProductXml/");
            UIDocument uiDoc = newDocument();
            long logged = statsLength();

            Assert.Equal(Result.Succeeded, execute(new CAddFromConfigurator(), uiDoc));
            Assert.Equal("CB-1800", uiDoc.Document.PlacedInstances.Single().Symbol.Family.Name);
            Assert.Contains("ChilledBeam\tCB-1800", statsSince(logged));
        }

        [Fact]
        public void DxfUrlCommandPlacesTheDownloadedFileAndRemovesIt()
        {
            File.WriteAllText(Path.Combine(Site, "fan.dxf"), DXF);
            Registry.SetValue(ACON_SETTINGS, "DXF_FileURL", Server + "fan.dxf");
            // Accepts the dialog with the URL it was given from the registry setting above.
            whenShown<CAconOpenUrlDlg>(dlg => dlg.AcceptButton.PerformClick());
            UIDocument uiDoc = newDocument();
            long logged = statsLength();

            Assert.Equal(Result.Succeeded, execute(new CAddFromDxfUrl(), uiDoc));
            Assert.Equal("fan", uiDoc.Document.PlacedInstances.Single().Name);
            Assert.Contains("\tfan\t", statsSince(logged));
            // The downloaded copy in the temp folder must have been deleted by the command.
            Assert.False(File.Exists(Path.Combine(Path.GetTempPath(), "fan.dxf")));
        }

        [Fact]
        public void DxfFileCommandPlacesTheChosenFileAndKeepsIt()
        {
            string dxf = Path.Combine(Site, "valve.dxf");
            File.WriteAllText(dxf, DXF);
            // Form matches any open window, so this relies on the file chooser being the only one;
            // the path is typed into its focused control.
            whenShown<Form>(dlg =>
            {
                dlg.ActiveControl.Text = dxf;
                ((IButtonControl)dlg.AcceptButton).PerformClick();
            });
            UIDocument uiDoc = newDocument();

            Assert.Equal(Result.Succeeded, execute(new CAddFromDxfFile(), uiDoc));
            Assert.Equal("valve", uiDoc.Document.PlacedInstances.Single().Name);
            // Unlike the URL command, a chosen local file is left in place.
            Assert.True(File.Exists(dxf));
        }

        //*** rules
        [Theory]
        [InlineData("api/GetSessionProductXml/")]
        [InlineData("api/GetSessionProductXMLZIP/")]
        public void PlainAndZippedResultsAreRead(string responsePath)
        {
            Stream xml = new MemoryStream();
            // One variable goes to all six optional refs because only flow is checked here.
            double flow = 0, v = 0;
            using (CMcConn connection = fetched(responsePath, result("")))
                Assert.True(connection.createXmlForFamilyCreator(ref xml, ref flow, ref v, ref v, ref v, ref v, ref v, ref v));
            // Both response paths must yield the selected variant's Qv, 0.035.
            Assert.Equal(0.035, flow);
        }

        [Fact]
        public void SessionErrorStopsSilently()
        {
            // Passing false asserts that an Error result makes getResultsFromConfigurator return
            // false without a dialog; the empty block only disposes.
            using (fetched("api/GetSessionProductXml/", "<Result><Error>Could not import session 42</Error></Result>", false)) { }
        }

        [Theory]
        [InlineData(OPTIONAL, new[] { 850, 620, 12.5, 8.1, 0.041, 0.015 })]
        [InlineData("", new[] { -1.0, -1, -1, -1, -1, -1 })]
        public void FamilyCreatorXmlTakesOptionalValuesOnlyWhenPresent(string optional, double[] expected)
        {
            Stream xml = new MemoryStream();
            double flow = -1;
            double[] v = { -1, -1, -1, -1, -1, -1 };
            using (CMcConn connection = fetched("api/GetSessionProductXml/", result(optional)))
                Assert.True(connection.createXmlForFamilyCreator(ref xml, ref flow, ref v[0], ref v[1], ref v[2], ref v[3], ref v[4], ref v[5]));

            Assert.Equal(expected, v);
            XmlDocument doc = new XmlDocument();
            xml.Position = 0;
            doc.Load(xml);
            // Reads class name, product ID and application name in one joined string, so a
            // mismatch shows all three at once.
            Assert.Equal("ChilledBeam|CB-1200|CaltaLioRevit", string.Join("|", new[] { "QPDClass/Name", "ProductID", "Application/Name" }.Select(p => doc.SelectSingleNode("/CreateFamily/" + p).InnerText)));
            Assert.EndsWith("FamilyTemplates", doc.SelectSingleNode("/CreateFamily/TemplateFolder").InnerText);
        }

        [Fact]
        public void ConfiguratorEndingWithoutResultGivesFalse()
        {
            using (CMcConn connection = new CMcConn())
                Assert.False(connection.executeWebConfigurator("WebConfigurator.exe", "QUAVEVEL_SELECT", Server + "configurator/?sessionID=1&category=None", "t"));
        }

        [Fact]
        public void CancelEndsTheConfiguratorBeforeItsExitCodeIsRead()
        {
            // A listener that is started but never accepts or answers keeps the configurator
            // waiting until the dialog is cancelled.
            TcpListener silent = new TcpListener(IPAddress.Loopback, 0);
            silent.Start();
            whenShown<CFakeDialog>(dlg => ((Button)dlg.CancelButton).PerformClick());
            using (CMcConn connection = new CMcConn())
                Assert.True(connection.executeWebConfigurator("WebConfigurator.exe", "QUAVEVEL_SELECT", "http://127.0.0.1:" + ((IPEndPoint)silent.LocalEndpoint).Port + "/?sessionID=1&category=x", "t"));
            silent.Stop();
        }
    }
}
