// Stand-in for the CAD host API (Autodesk.Revit.*): attributes, exceptions, application services and the UI/ribbon part.
// It keeps what add-ins do (ribbon panels and buttons, journal comments) so that a run can show it.
using System;
using System.Collections.Generic;
using System.Drawing;
using Autodesk.Revit.DB;

namespace Autodesk.Revit.Attributes
{
    public enum TransactionMode { Manual }
    public enum RegenerationOption { Manual }

    [AttributeUsage(AttributeTargets.Class)]
    public class TransactionAttribute : Attribute
    {
        public TransactionAttribute(TransactionMode mode) { Mode = mode; }
        public TransactionMode Mode { get; private set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class RegenerationAttribute : Attribute
    {
        public RegenerationAttribute(RegenerationOption option) { Option = option; }
        public RegenerationOption Option { get; private set; }
    }
}

namespace Autodesk.Revit.Exceptions
{
    // Host exceptions are distinct from System's of the same name.
    public class ArgumentException : System.Exception
    {
        public ArgumentException(string message) : base(message) { }
    }
}

namespace Autodesk.Revit.ApplicationServices
{
    public class Application
    {
        public string VersionNumber { get; set; } = "2021";
        public List<string> JournalComments { get; } = new List<string>();   // stand-in only: what add-ins wrote to the journal

        public void WriteJournalComment(string comment, bool timeStamp)
        {
            // Comments are kept in memory, with an optional local-time prefix, rather than written
            // to a journal file.
            JournalComments.Add((timeStamp ? DateTime.Now.ToString("s") + " " : "") + comment);
        }

        public Document NewFamilyDocument(string templateFileName)
        {
            // The template file is never opened, and a missing file gives no error, unlike Revit.
            return new Document(this) { IsFamilyDocument = true, PathName = templateFileName };
        }
    }
}

namespace Autodesk.Revit.UI
{
    public enum Result { Failed = -1, Succeeded = 0 }

    public interface IExternalApplication
    {
        Result OnStartup(UIControlledApplication application);
        Result OnShutdown(UIControlledApplication application);
    }

    public interface IExternalCommand
    {
        Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements);
    }

    public class ExternalCommandData
    {
        public ExternalCommandData(UIApplication application) { Application = application; }
        public UIApplication Application { get; private set; }
    }

    public class UIApplication
    {
        public UIApplication(ApplicationServices.Application application) { Application = application; }
        public ApplicationServices.Application Application { get; private set; }
        public UIDocument ActiveUIDocument { get; set; }
    }

    public class UIDocument
    {
        public UIDocument(UIApplication application, Document document) { Application = application; Document = document; }
        public UIApplication Application { get; private set; }
        public Document Document { get; private set; }
        public View ActiveView { get { return Document.ActiveView; } set { Document.ActiveView = value; } }
    }

    public class UIControlledApplication
    {
        private readonly List<RibbonPanel> m_panels = new List<RibbonPanel>();

        public RibbonPanel CreateRibbonPanel(string panelName)
        {
            if (m_panels.Exists(p => p.Name == panelName))
                throw new Exceptions.ArgumentException("A ribbon panel named \"" + panelName + "\" already exists.");
            RibbonPanel panel = new RibbonPanel(panelName);
            m_panels.Add(panel);
            return panel;
        }

        public List<RibbonPanel> GetRibbonPanels() { return new List<RibbonPanel>(m_panels); }
    }

    public class RibbonPanel
    {
        private readonly List<RibbonItem> m_items = new List<RibbonItem>();
        internal RibbonPanel(string name) { Name = name; }
        public string Name { get; set; }
        public IList<RibbonItem> GetItems() { return m_items.AsReadOnly(); }

        public RibbonItem AddItem(RibbonItemData itemData)
        {
            RibbonItem item = RibbonItem.Create(itemData);
            m_items.Add(item);
            return item;
        }
    }

    public abstract class RibbonItemData
    {
        protected RibbonItemData(string name, string text) { Name = name; Text = text; }
        public string Name { get; set; }
        public string Text { get; set; }
    }

    public abstract class ButtonData : RibbonItemData
    {
        protected ButtonData(string name, string text) : base(name, text) { }
    }

    public class PushButtonData : ButtonData
    {
        /// <summary>
        /// The assembly name is dropped, so no button here records which assembly holds its command
        /// class.
        /// </summary>
        public PushButtonData(string name, string text, string assemblyName, string className) : base(name, text)
        {
            ClassName = className;
        }
        public string ClassName { get; set; }
    }

    public class PulldownButtonData : ButtonData
    {
        public PulldownButtonData(string name, string text) : base(name, text) { }
    }

    public class RibbonItem
    {
        public string Name { get; internal set; }
        public string ItemText { get; set; }
        public string ToolTip { get; set; }
        public string LongDescription { get; set; }
        public Image ToolTipImage { get; set; }

        internal static RibbonItem Create(RibbonItemData data)
        {
            PushButtonData push = data as PushButtonData;
            RibbonItem item = push != null ? new PushButton { ClassName = push.ClassName }
                            : data is PulldownButtonData ? new PulldownButton() : new RibbonItem();
            item.Name = data.Name;
            item.ItemText = data.Text;
            return item;
        }
    }

    public class RibbonButton : RibbonItem
    {
        public Image Image { get; set; }
        public Image LargeImage { get; set; }
    }

    public class PushButton : RibbonButton
    {
        public string ClassName { get; set; }
    }

    public class PulldownButton : RibbonButton
    {
        private readonly List<PushButton> m_items = new List<PushButton>();
        public IList<PushButton> GetItems() { return m_items.AsReadOnly(); }

        public PushButton AddPushButton(PushButtonData buttonData)
        {
            PushButton button = (PushButton)Create(buttonData);
            m_items.Add(button);
            return button;
        }
    }
}
