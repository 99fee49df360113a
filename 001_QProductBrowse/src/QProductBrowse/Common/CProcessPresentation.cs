/*
 * Keeps the unit objects used to present flow, pressure drop, velocity and radiator values, and
 * pushes them into product calculators through extension methods. The static constructor records
 * CUnits.current for the five ventilation, heating and cooling processes and for radiators. The
 * set...PresentationUnits methods change unit ids on CUnits.current. Each
 * applyActivePresentationUnits overload reads unit ids from the recorded objects at the time it is
 * called.
 */
using System.Collections.Generic;
using MagiQpdSrv;

namespace QProductBrowse.Common
{
    internal static class CProcessPresentation
    {
        private static Dictionary<processId, CUnits> sm_presenUnits;
        private static CUnits sm_radiatorUnits;

        /// <summary>
        /// Processes not added here, such as general, get no units from the flow product overload.
        /// </summary>
        static CProcessPresentation()
        {
            sm_presenUnits = new Dictionary<processId,CUnits>();

            sm_presenUnits[processId.generalVentilation] = CUnits.current;
            sm_presenUnits[processId.airSupply] = CUnits.current;
            sm_presenUnits[processId.airExhaust] = CUnits.current;

            sm_presenUnits[processId.generalHeating] = CUnits.current;
            sm_presenUnits[processId.generalCooling] = CUnits.current;

            sm_radiatorUnits = CUnits.current;
        }

        public static void setVentilationPresentationUnits(unitId qvUnit, unitId dpUnit, unitId veUnit)
        {
            CUnits.current.airQvUnitId = qvUnit;
            CUnits.current.airDpUnitId = dpUnit;
            CUnits.current.airVeUnitId = veUnit;
        }

        public static void setPipingPresentationUnits(unitId qvUnit, unitId dpUnit, unitId veUnit)
        {
            CUnits.current.liqQvUnitId = qvUnit;
            CUnits.current.liqDpUnitId = dpUnit;
            CUnits.current.liqVeUnitId = veUnit;
        }

        public static void setRadiatorPresentationUnits(unitId massUnit, unitId powerUnit, unitId tempUnit, unitId volUnit)
        {
            CUnits.current.massUnitId = massUnit;
            CUnits.current.powerUnitId = powerUnit;
            CUnits.current.tempUnitId = tempUnit;
            CUnits.current.volUnitId = volUnit;
        }

        /// <summary>
        /// Asks the calculator which processes its diagram uses. Heating and cooling get the liquid
        /// unit ids, the ventilation processes get the air ones, and processes without an entry
        /// keep the units the calculator already has.
        /// </summary>
        public static void applyActivePresentationUnits(this CFlowProductCalculator fpc)
        {
            processId[] prIds = new processId[0];
            fpc.getProcessIdsForDiagram(ref prIds);
            foreach (var prId in prIds)
            {
                if (sm_presenUnits.ContainsKey(prId))
                {
                    if (prId == processId.generalHeating || prId == processId.generalCooling)
                    {
                        fpc.setQvPresentationUnit(prId, sm_presenUnits[prId].liqQvUnitId);
                        fpc.setDpPresentationUnit(prId, sm_presenUnits[prId].liqDpUnitId);
                        fpc.setVePresentationUnit(prId, sm_presenUnits[prId].liqVeUnitId);
                    }
                    else
                    {
                        fpc.setQvPresentationUnit(prId, sm_presenUnits[prId].airQvUnitId);
                        fpc.setDpPresentationUnit(prId, sm_presenUnits[prId].airDpUnitId);
                        fpc.setVePresentationUnit(prId, sm_presenUnits[prId].airVeUnitId);
                    }
                }
            }
        }

        /// <summary>
        /// Sets mass flow, power, temperature and volume units from the recorded radiator units
        /// when they exist.
        /// </summary>
        public static void applyActivePresentationUnits(this CRadiatorCalculator rpc)
        {
            if (sm_radiatorUnits != null)
            {
                rpc.setMassFlowPresentationUnit(sm_radiatorUnits.massUnitId);
                rpc.setPowerPresentationUnit(sm_radiatorUnits.powerUnitId);
                rpc.setTemperaturePresentationUnit(sm_radiatorUnits.tempUnitId);
                rpc.setVolumePresentationUnit(sm_radiatorUnits.volUnitId);
            }
        }

        /// <summary>
        /// Applies the air flow and pressure drop units of the first ventilation-type entry met
        /// during enumeration and stops there; no velocity unit is set.
        /// </summary>
        public static void applyActivePresentationUnits(this CAHUCalculator apc)
        {
            foreach (var ip in sm_presenUnits)
            {
                if (ip.Key == processId.generalVentilation || ip.Key == processId.airSupply || ip.Key == processId.airExhaust)
                {
                    apc.setQvPresentationUnit(ip.Value.airQvUnitId);
                    apc.setDpPresentationUnit(ip.Value.airDpUnitId);
                    break;
                }
            }
        }

        /// <summary>
        /// Uses the liquid flow and pressure drop units of the heating entry; the cooling entry is
        /// not read.
        /// </summary>
        public static void applyActivePresentationUnits(this CPumpCalculator ppc)
        {
            foreach (var ip in sm_presenUnits)
            {
                if (ip.Key == processId.generalHeating)
                {
                    ppc.setQvPresentationUnit(ip.Value.liqQvUnitId);
                    ppc.setDpPresentationUnit(ip.Value.liqDpUnitId);
                    break;
                }
            }
        }
    }
}
