// Plays the CAD host's part against the host stand-in: loads an add-in, runs OnStartup and one command, prints what it did.
// Usage: HostRunner <addin.dll> [CommandClass] [--family] [--view <ViewType>]
using System;
using System.Linq;
using System.Reflection;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

static class Program
{
    [STAThread]
    static int Main(string[] args)
    {
        var plain = args.Where((a, i) => !a.StartsWith("--") && (i == 0 || args[i - 1] != "--view")).ToArray();
        if (plain.Length == 0)
        {
            Console.WriteLine("Usage: HostRunner <addin.dll> [CommandClass] [--family] [--view <ViewType>]");
            return 2;
        }
        Assembly addin = Assembly.LoadFrom(plain[0]);
        Type[] types = addin.GetTypes().Where(t => t.IsClass && !t.IsAbstract).ToArray();

        var controlled = new UIControlledApplication();
        IExternalApplication startup = types.Where(t => typeof(IExternalApplication).IsAssignableFrom(t))
                                            .Select(t => (IExternalApplication)Activator.CreateInstance(t)).FirstOrDefault();
        if (startup != null)
        {
            Console.WriteLine("OnStartup: " + startup.OnStartup(controlled));
            foreach (RibbonPanel panel in controlled.GetRibbonPanels())
            {
                Console.WriteLine("panel " + panel.Name);
                foreach (RibbonItem item in panel.GetItems())
                {
                    PrintItem("  ", item);
                    if (item is PulldownButton)
                        foreach (PushButton sub in ((PulldownButton)item).GetItems())
                            PrintItem("    ", sub);
                }
            }
        }

        int code = 0;
        if (plain.Length > 1)
        {
            var app = new Application();
            var doc = new Document(app) { IsFamilyDocument = args.Contains("--family") };
            int v = Array.IndexOf(args, "--view");
            if (v >= 0 && v + 1 < args.Length)
                doc.ActiveView.ViewType = (ViewType)Enum.Parse(typeof(ViewType), args[v + 1], true);
            var uiApp = new UIApplication(app);
            uiApp.ActiveUIDocument = new UIDocument(uiApp, doc);

            Type cmdType = types.FirstOrDefault(t => t.FullName == plain[1] || t.Name == plain[1]);
            var command = (IExternalCommand)Activator.CreateInstance(cmdType);
            string message = "";
            Result result = command.Execute(new ExternalCommandData(uiApp), ref message, new ElementSet());
            Console.WriteLine("Result: " + result);
            Console.WriteLine("message: " + message);
            foreach (Family f in doc.LoadedFamilies) Console.WriteLine("family loaded: " + f.Name);
            foreach (FamilyInstance i in doc.PlacedInstances) Console.WriteLine("instance placed: " + i.Name + " (symbol " + i.Symbol.Name + ", id " + i.Id + ")");
            foreach (string f in doc.ImportedFiles) Console.WriteLine("file imported: " + f);
            foreach (string j in app.JournalComments) Console.WriteLine("journal: " + j);
            code = result == Result.Succeeded ? 0 : 1;
        }
        if (startup != null)
            startup.OnShutdown(controlled);
        return code;
    }

    static void PrintItem(string indent, RibbonItem item)
    {
        var button = item as RibbonButton;
        Console.WriteLine(indent + item.GetType().Name + " " + item.Name + " \"" + item.ItemText + "\"" +
                          (item is PushButton ? " -> " + ((PushButton)item).ClassName : "") +
                          (button != null ? " image:" + Size(button.Image) + " large:" + Size(button.LargeImage) : "") +
                          (item.ToolTip != null ? " tooltip: " + item.ToolTip : ""));
    }

    static string Size(System.Drawing.Image image)
    {
        return image == null ? "none" : image.Width + "x" + image.Height;
    }
}
