using Autodesk.Revit.Attributes;
using MagiQpdSrv;

namespace Welvidor.Mitator
{
    // Product Storage commands named by CAppMitator; each browses one part class.
    //***************************
    [Transaction(TransactionMode.Manual)]
    public class CdSupplyType : CProductClass
    {
        public CdSupplyType()
        {
            SetProductClass((int)partClassId.pcAirTerminal, "Supply air device");
        }
    }

    //***************************
    [Transaction(TransactionMode.Manual)]
    public class CdExtractType : CProductClass
    {
        public CdExtractType()
        {
            SetProductClass((int)partClassId.pcAirValve, "Extract air device");
        }
    }

    //***************************
    [Transaction(TransactionMode.Manual)]
    public class CCoolingBeamType : CProductClass
    {
        public CCoolingBeamType()
        {
            SetProductClass((int)partClassId.pcChilledBeam, "Chilled beam");
        }
    }

    //***************************
    [Transaction(TransactionMode.Manual)]
    public class CdFlowDamperType : CProductClass
    {
        public CdFlowDamperType()
        {
            SetProductClass((int)partClassId.PC_AIR_VALVE_REGULATOR, "Air flow damper");
        }
    }

    //***************************
    [Transaction(TransactionMode.Manual)]
    public class CdFireDamperType : CProductClass
    {
        public CdFireDamperType()
        {
            SetProductClass((int)partClassId.PC_FIRE_DAMPER_F90, "Fire damper");
        }
    }

    //***************************
    [Transaction(TransactionMode.Manual)]
    public class CdOutdoorType : CProductClass
    {
        public CdOutdoorType()
        {
            SetProductClass((int)partClassId.pcOutdoorSupplyAirDevice, "Outdoor supply air device");
        }
    }

    //***************************
    [Transaction(TransactionMode.Manual)]
    public class CdExhaustType : CProductClass
    {
        public CdExhaustType()
        {
            SetProductClass((int)partClassId.pcOutdoorExhaustAirDevice, "Outdoor exhaust air device");
        }
    }

    //***************************
    [Transaction(TransactionMode.Manual)]
    public class CdOtherComponentType : CProductClass
    {
        public CdOtherComponentType()
        {
            SetProductClass((int)partClassId.pcOtherDuctComponent, "Other duct component");
        }
    }
}
