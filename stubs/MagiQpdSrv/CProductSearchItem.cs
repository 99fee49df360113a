// Replacement for the product-database library (MagiQpdSrv): a tree or list node of a product database.
// id = kind;databaseFile;partClass;0;familyCode;sizeCode where kind is the element name in the database
// file (database, group, class, family, subfamily, size); field 4 is the node's own code, for a size its
// family's code, and field 5 the size code.
namespace MagiQpdSrv
{
    public class CProductSearchItem
    {
        public CProductSearchItem()
        {
            id = code = desc = "";
            m_calc = "";
        }

        public string id { get; set; }
        public string code { get; internal set; }
        public string desc { get; set; }

        internal bool m_hasSub;
        internal string m_calc;

        internal string field(int i)
        {
            string[] f = id.Split(';');
            return i < f.Length ? f[i] : "";
        }

        public bool isDatabase() { return field(0) == "database"; }
        public bool isProductGroup() { return field(0) == "group"; }
        public bool isProductClass() { return field(0) == "class"; }
        public bool isProductFamily() { return field(0) == "family"; }
        public bool isProductSubFamily() { return field(0) == "subfamily"; }
        public bool isProductSize() { return field(0) == "size"; }
        public bool hasSubNodes() { return m_hasSub; }
        public bool mayHasDiagram() { return m_calc != ""; }
        public bool isFlowProductItem() { return m_calc == "flow"; }
        public bool isRadiatorItem() { return m_calc == "radiator"; }
        public bool isPumpItem() { return m_calc == "pump"; }
        public bool isAHUItem() { return m_calc == "ahu"; }

        public partClassId pcId()
        {
            int pc;
            int.TryParse(field(2), out pc);
            return (partClassId)pc;
        }

        public string productId() { return isProductSize() ? field(5) : field(4); }

        public void initSizeItem(partClassId pc, string familyId, string sizeId)
        {
            id = "size;;" + (int)pc + ";0;" + familyId + ";" + sizeId;
            code = sizeId;
        }

        public void initFamilyItem(partClassId pc, string familyId)
        {
            id = "family;;" + (int)pc + ";0;" + familyId + ";";
            code = familyId;
        }
    }
}
