// Stand-in for the CAD host API (Autodesk.Revit.*): documents, elements, parameters, MEP systems, transactions and creation.
// A Document holds its elements and keeps lists of loaded families, placed instances and imported files so a run can show them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Autodesk.Revit.DB.Structure;

namespace Autodesk.Revit.DB
{
    public enum ViewType { FloorPlan, Elevation, Section }
    public enum BuiltInCategory { OST_DuctTerminal = -2008013 }
    public enum BuiltInParameter { }
    public enum DisplayUnitType { DUT_CELSIUS = 1 }
    public enum StorageType { None, Integer, Double }
    public enum DuctSystemType { SupplyAir }
    public enum PipeSystemType { SupplyHydronic, ReturnHydronic }
    public enum FlowDirectionType { Bidirectional, In, Out }
    public enum Domain { DomainPiping }
    public enum TransactionStatus { Started, Committed }

    public class ElementId
    {
        public static readonly ElementId InvalidElementId = new ElementId(-1);
        public ElementId(int id) { IntegerValue = id; }
        public int IntegerValue { get; private set; }
        public override bool Equals(object obj) { ElementId o = obj as ElementId; return o != null && o.IntegerValue == IntegerValue; }
        public override int GetHashCode() { return IntegerValue; }
        public override string ToString() { return IntegerValue.ToString(); }
    }

    public class XYZ
    {
        public static readonly XYZ Zero = new XYZ(0, 0, 0);
        public XYZ(double x, double y, double z) { X = x; Y = y; Z = z; }
        public double X { get; private set; }
        public double Y { get; private set; }
        public double Z { get; private set; }
    }

    public class Category
    {
        public Category(BuiltInCategory id) { Id = new ElementId((int)id); Name = id.ToString(); }
        public ElementId Id { get; private set; }
        public string Name { get; set; }
    }

    public class Definition
    {
        public Definition(string name) { Name = name; }
        public string Name { get; private set; }
    }

    // Values are kept in the host's internal units (temperatures in kelvin).
    public class Parameter
    {
        private readonly object m_value;
        public Parameter(Element element, string name, BuiltInParameter id, object value)
        {
            Element = element; Definition = new Definition(name); Id = new ElementId((int)id); m_value = value;
            StorageType = value is double ? StorageType.Double : value is int ? StorageType.Integer : StorageType.None;
        }
        public Element Element { get; private set; }
        public Definition Definition { get; private set; }
        public ElementId Id { get; private set; }
        public StorageType StorageType { get; private set; }
        public double AsDouble() { return StorageType == StorageType.Double ? (double)m_value : 0.0; }
        public int AsInteger() { return StorageType == StorageType.Integer ? (int)m_value : 0; }
        public string AsString() { return m_value as string; }
    }

    public static class UnitUtils
    {
        public static double ConvertFromInternalUnits(double value, DisplayUnitType displayUnit)
        {
            // Only DUT_CELSIUS is converted here; any other unit comes back unchanged, whereas
            // Revit converts from its internal units (feet for lengths, for example) to whatever
            // display unit is given.
            return displayUnit == DisplayUnitType.DUT_CELSIUS ? value - 273.15 : value;
        }
    }

    public class Element
    {
        public Element() { Parameters = new ParameterSet(); }
        public ElementId Id { get; internal set; } = ElementId.InvalidElementId;
        public Document Document { get; internal set; }
        public virtual string Name { get; set; } = "";
        public Category Category { get; set; }
        public ParameterSet Parameters { get; private set; }

        public Parameter LookupParameter(string name)
        {
            foreach (Parameter p in Parameters) if (p.Definition.Name == name) return p;
            return null;
        }

        public Parameter get_Parameter(BuiltInParameter parameterId)
        {
            foreach (Parameter p in Parameters) if (p.Id.IntegerValue == (int)parameterId) return p;
            return null;
        }
    }

    //*** sets and their iterators
    public class SetIterator : IEnumerator, IDisposable
    {
        private readonly IList m_items;
        private int m_index = -1;
        internal SetIterator(IList items) { m_items = items; }
        public object Current { get { return m_items[m_index]; } }
        public bool MoveNext() { return ++m_index < m_items.Count; }
        public void Reset() { m_index = -1; }
        public void Dispose() { }
    }
    public class ElementSetIterator : SetIterator { internal ElementSetIterator(IList items) : base(items) { } }
    public class ParameterSetIterator : SetIterator { internal ParameterSetIterator(IList items) : base(items) { } }
    public class ConnectorSetIterator : SetIterator { internal ConnectorSetIterator(IList items) : base(items) { } }

    public class APISet<T> : IEnumerable
    {
        protected readonly List<T> m_items = new List<T>();
        public bool Insert(T item) { if (m_items.Contains(item)) return false; m_items.Add(item); return true; }
        public IEnumerator GetEnumerator() { return m_items.GetEnumerator(); }
    }
    public class ElementSet : APISet<Element> { public ElementSetIterator ForwardIterator() { return new ElementSetIterator(m_items); } }
    public class ParameterSet : APISet<Parameter> { public ParameterSetIterator ForwardIterator() { return new ParameterSetIterator(m_items); } }
    public class ConnectorSet : APISet<Connector> { public ConnectorSetIterator ForwardIterator() { return new ConnectorSetIterator(m_items); } }

    //*** MEP
    public class Connector
    {
        public Domain Domain { get; set; }
        public DuctSystemType DuctSystemType { get; set; }
        public PipeSystemType PipeSystemType { get; set; }
        public FlowDirectionType Direction { get; set; }
        public FlowDirectionType AssignedFlowDirection { get; set; }
        public MEPSystem MEPSystem { get; set; }
    }

    public class ConnectorManager
    {
        public ConnectorSet Connectors { get; } = new ConnectorSet();
    }

    public class MEPModel
    {
        public ConnectorManager ConnectorManager { get; } = new ConnectorManager();
    }

    public class MEPSystem : Element
    {
        public ElementSet Elements { get; } = new ElementSet();
    }

    //*** families
    public class Family : Element
    {
        internal readonly List<ElementId> m_symbolIds = new List<ElementId>();
        public ISet<ElementId> GetFamilySymbolIds() { return new HashSet<ElementId>(m_symbolIds); }
    }

    public class FamilySymbol : Element
    {
        public Family Family { get; internal set; }
        /// <summary>
        /// Empty in this stub; in Revit, Activate makes the symbol active so that instances of it
        /// can be placed.
        /// </summary>
        public void Activate() { }
    }

    public class FamilyInstance : Element
    {
        public FamilySymbol Symbol { get; set; }
        public MEPModel MEPModel { get; set; } = new MEPModel();
    }

    public class View : Element
    {
        public ViewType ViewType { get; set; }
    }

    public class DWGImportOptions { }

    //*** collecting
    public abstract class ElementFilter
    {
        public abstract bool PassesFilter(Element element);
    }

    public class ElementClassFilter : ElementFilter
    {
        private readonly Type m_type;
        public ElementClassFilter(Type type) { m_type = type; }
        public override bool PassesFilter(Element element) { return m_type.IsInstanceOfType(element); }
    }

    public class FilteredElementCollector : IEnumerable<Element>
    {
        private readonly List<ElementFilter> m_filters = new List<ElementFilter>();
        private readonly Document m_document;
        public FilteredElementCollector(Document document) { m_document = document; }
        public FilteredElementCollector WherePasses(ElementFilter filter) { m_filters.Add(filter); return this; }
        /// <summary>
        /// With no filter added, this stub returns every element of the document, unlike Revit,
        /// which throws when a collector with no filter is iterated.
        /// </summary>
        public IList<Element> ToElements() { return m_document.Elements.FindAll(e => m_filters.TrueForAll(f => f.PassesFilter(e))); }
        public IEnumerator<Element> GetEnumerator() { return ToElements().GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    //*** document and transactions
    public class Document
    {
        private int m_nextId = 1;

        public Document(ApplicationServices.Application application)
        {
            Application = application;
            Create = new Creation.Document(this);
            ActiveView = new View { Name = "Level 1", ViewType = ViewType.FloorPlan };
        }

        public ApplicationServices.Application Application { get; private set; }
        public Creation.Document Create { get; private set; }
        public bool IsFamilyDocument { get; set; }
        public View ActiveView { get; set; }
        public string PathName { get; internal set; } = "";

        // Stand-in only: what the document holds and what add-ins did to it.
        public List<Element> Elements { get; } = new List<Element>();
        public List<Family> LoadedFamilies { get; } = new List<Family>();
        public List<FamilyInstance> PlacedInstances { get; } = new List<FamilyInstance>();
        public List<string> ImportedFiles { get; } = new List<string>();

        public Element AddElement(Element element)
        {
            element.Id = new ElementId(m_nextId++);
            element.Document = this;
            Elements.Add(element);
            return element;
        }

        public Element GetElement(ElementId id) { return Elements.Find(e => e.Id.Equals(id)); }

        public bool LoadFamily(string filename, out Family family)
        {
            family = null;
            if (!File.Exists(filename))
                return false;
            // Loading the same file again adds a second family here, whereas Revit returns false
            // when the family is already loaded; this stub also gives each family exactly one
            // symbol, named after the file.
            string name = filename.Substring(filename.LastIndexOfAny(new[] { '\\', '/' }) + 1);
            if (name.LastIndexOf('.') > 0)
                name = name.Substring(0, name.LastIndexOf('.'));
            family = (Family)AddElement(new Family { Name = name });
            FamilySymbol symbol = (FamilySymbol)AddElement(new FamilySymbol { Name = name, Family = family });
            family.m_symbolIds.Add(symbol.Id);
            LoadedFamilies.Add(family);
            return true;
        }

        public bool Import(string file, DWGImportOptions options, View view, out ElementId elementId)
        {
            elementId = ElementId.InvalidElementId;
            if (!File.Exists(file))
                return false;
            // The file is never read; the stub adds one element named after the file, with no
            // geometry.
            elementId = AddElement(new Element { Name = file.Substring(file.LastIndexOfAny(new[] { '\\', '/' }) + 1) }).Id;
            ImportedFiles.Add(file);
            return true;
        }

        public void SaveAs(string filepath)
        {
            // This stub writes one line of text naming the document kind and its former path, not
            // a real project or family file.
            File.WriteAllText(filepath, (IsFamilyDocument ? "family document" : "project document") + " from " + PathName + Environment.NewLine);
            PathName = filepath;
        }

        /// <summary>
        /// Closes nothing and always returns true.
        /// </summary>
        public bool Close(bool saveModified) { return true; }
    }

    public class Transaction : IDisposable
    {
        /// <summary>
        /// Nothing is tracked: Start and Commit return fixed statuses, and Dispose without Commit
        /// undoes nothing, unlike Revit, which rolls back an uncommitted transaction.
        /// </summary>
        public Transaction(Document document, string name) { }
        public TransactionStatus Start() { return TransactionStatus.Started; }
        public TransactionStatus Commit() { return TransactionStatus.Committed; }
        public void Dispose() { }
    }
}

namespace Autodesk.Revit.DB.Mechanical
{
    public class MechanicalSystem : MEPSystem
    {
        public DuctSystemType SystemType { get; set; }
    }
}

namespace Autodesk.Revit.DB.Plumbing
{
    public class PipingSystem : MEPSystem
    {
        public PipeSystemType SystemType { get; set; }
    }
}

namespace Autodesk.Revit.DB.Structure
{
    public enum StructuralType { NonStructural }
}

namespace Autodesk.Revit.Creation
{
    public class Document
    {
        private readonly DB.Document m_document;
        internal Document(DB.Document document) { m_document = document; }

        public DB.FamilyInstance NewFamilyInstance(DB.XYZ location, DB.FamilySymbol symbol, StructuralType structuralType)
        {
            // The location is ignored, and the symbol need not be active, whereas Revit throws for
            // a symbol that has not been activated.
            DB.FamilyInstance instance = new DB.FamilyInstance { Name = symbol.Name, Symbol = symbol };
            m_document.AddElement(instance);
            m_document.PlacedInstances.Add(instance);
            return instance;
        }
    }
}
