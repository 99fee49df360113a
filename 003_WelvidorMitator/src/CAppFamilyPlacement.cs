/*
 * Pairs a display name with a Revit mechanical or piping system so that lists of systems can be
 * shown and looked up by name. The comparers sort such pairs by that name with the
 * culture-sensitive string.Compare, where a null name sorts before any other.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.UI;
using System.Collections.Generic;
using System.Security.Policy;

namespace Welvidor.Mitator
{
    public class ProductSystem
    {
        public string SystemName;
    }
    public class AirSystem : ProductSystem
    {
        public MechanicalSystem System;
    }
    public class PipeSystem : ProductSystem
    {
        public PipingSystem System;
    }
    public class PipeSystemComparer : IComparer<PipeSystem>
    {
        public virtual int Compare(PipeSystem x, PipeSystem y)
        {
            return string.Compare(x.SystemName, y.SystemName);
        }
    }
    public class AirSystemComparer : IComparer<AirSystem>
    {
        public virtual int Compare(AirSystem x, AirSystem y)
        {
            return string.Compare(x.SystemName, y.SystemName);
        }
    }
}
