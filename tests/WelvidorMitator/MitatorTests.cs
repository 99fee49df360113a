/*
 * Checks the Mitator ribbon setup and the clipboard-driven CAddFromHIT command against in-memory
 * Revit objects. runAddFromHIT builds a fresh application, a document of the chosen kind and an
 * active view of the chosen type, then runs the command. Tests inspect the ribbon items, the
 * placed instances, the last line of the statistics log, or the result. On refused input a timer
 * closes whatever dialog appears so Execute can return.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Welvidor.Mitator;
using Xunit;

namespace Tests.WelvidorMitator
{
    public class MitatorTests
    {
        const string ProductXml = "<CreateFamily><QPDClass><Name>Supply air device</Name></QPDClass><ProductID>TST-125</ProductID></CreateFamily>";

        // Second start: the panel exists, CreateRibbonPanel throws and OnStartup reuses the panel.
        [Theory]
        [InlineData(1)]
        [InlineData(2)]
        public void OnStartupBuildsRibbon(int starts)
        {
            UIControlledApplication app = new UIControlledApplication();
            for (int i = 0; i < starts; i++)
                Assert.Equal(Result.Succeeded, new CAppMitator().OnStartup(app));

            RibbonPanel panel = Assert.Single(app.GetRibbonPanels());
            // Each start adds two items, so two starts give four in the one reused panel; only the
            // first two are inspected.
            Assert.Equal(2 * starts, panel.GetItems().Count);
            PushButton addFromHIT = (PushButton)panel.GetItems()[0];
            Assert.Equal(typeof(CAddFromHIT).FullName, addFromHIT.ClassName);
            Assert.NotNull(addFromHIT.Image);
            PulldownButton storage = (PulldownButton)panel.GetItems()[1];
            Assert.Equal(8, storage.GetItems().Count);
            foreach (PushButton entry in storage.GetItems())
            {
                // GetType returns null for an unknown name and IsAssignableFrom(null) is false, so
                // a bad class name fails with that name as the message.
                Assert.True(typeof(CProductClass).IsAssignableFrom(typeof(CAppMitator).Assembly.GetType(entry.ClassName)), entry.ClassName);
                Assert.NotNull(entry.LargeImage);
            }
        }

        [Fact]
        public void AddFromHITPlacesClipboardProduct()
        {
            Clipboard.SetText(ProductXml);
            Document doc;
            Assert.Equal(Result.Succeeded, runAddFromHIT(false, ViewType.FloorPlan, out doc));

            FamilyInstance placed = Assert.Single(doc.PlacedInstances);
            Assert.Equal("TST-125", placed.Symbol.Family.Name);
            // The newest log line ends with the class name and product ID from the clipboard XML,
            // separated by a tab.
            Assert.EndsWith("Supply air device\tTST-125", System.IO.File.ReadAllLines(MagiCADPluginStatistics.MagiCADPluginStatistics.LogFile).Last());
        }

        // Family document and section view are refused with a message box; no text or no XML on the clipboard fails.
        [Theory]
        [InlineData(true, ViewType.FloorPlan, ProductXml)]
        [InlineData(false, ViewType.Section, ProductXml)]
        [InlineData(false, ViewType.FloorPlan, null)]
        [InlineData(false, ViewType.FloorPlan, "TST-125")]
        public void AddFromHITRefused(bool familyDocument, ViewType viewType, string clipboardText)
        {
            if (clipboardText == null)
                Clipboard.Clear();
            else
                Clipboard.SetText(clipboardText);

            Timer closer = new Timer { Interval = 300 };
            // ToList copies the forms first because Close removes them from OpenForms during the
            // loop.
            closer.Tick += (s, e) => { foreach (Form f in Application.OpenForms.Cast<Form>().ToList()) f.Close(); };
            closer.Start();
            Document doc;
            Assert.Equal(Result.Failed, runAddFromHIT(familyDocument, viewType, out doc));
            // Disposed straight after the call so it cannot close dialogs another test is waiting
            // for.
            closer.Dispose();

            Assert.Empty(doc.PlacedInstances);
        }

        static Result runAddFromHIT(bool familyDocument, ViewType viewType, out Document doc)
        {
            Autodesk.Revit.ApplicationServices.Application app = new Autodesk.Revit.ApplicationServices.Application();
            // Document kind and view type are set before the command runs, because its refusal
            // checks read them.
            doc = new Document(app) { IsFamilyDocument = familyDocument };
            doc.ActiveView.ViewType = viewType;
            UIApplication uiApp = new UIApplication(app);
            uiApp.ActiveUIDocument = new UIDocument(uiApp, doc);
            string message = "";
            return new CAddFromHIT().Execute(new ExternalCommandData(uiApp), ref message, new ElementSet());
        }
    }
}
