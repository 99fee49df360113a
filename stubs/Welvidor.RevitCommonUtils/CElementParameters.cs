// Stand-in for the maker's shared add-in library (Welvidor.RevitCommonUtils): reads parameter values of host elements.
using System;
using Autodesk.Revit.DB;

namespace Welvidor.RevitCommonUtils
{
    // Shared and project parameters, found on an element by these names.
    public enum CSharedParamId { SystemNmbr }
    public enum CParamId { SupplyTemperature, ReceiveTemperature }

    public class CElementParameters : IDisposable
    {
        private Element m_element;

        public CElementParameters(Element element)
        {
            m_element = element;
        }

        public bool tryGetValue(CSharedParamId id, ref string value)
        {
            Parameter p = m_element.LookupParameter(id.ToString());
            if (p == null || p.AsString() == null)
                return false;
            value = p.AsString();
            return true;
        }

        //*** built-in parameter converted from the host's internal units to the given unit
        public bool tryGetValue(BuiltInParameter id, ref double value, DisplayUnitType unit)
        {
            Parameter p = m_element.get_Parameter(id);
            if (p == null || p.StorageType != StorageType.Double)
                return false;
            value = UnitUtils.ConvertFromInternalUnits(p.AsDouble(), unit);
            return true;
        }

        public bool tryGetValue(CParamId id, ref double value)
        {
            Parameter p = m_element.LookupParameter(id.ToString());
            if (p == null || (p.StorageType != StorageType.Double && p.StorageType != StorageType.Integer))
                return false;
            value = p.StorageType == StorageType.Double ? p.AsDouble() : p.AsInteger();
            return true;
        }

        public void Dispose()
        {
            m_element = null;
        }
    }
}
