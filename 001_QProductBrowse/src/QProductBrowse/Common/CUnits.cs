using System;
using System.Collections.Generic;
using MagiQpdSrv;

namespace QProductBrowse.Common
{
    /// <summary>
    /// Presentation units of flow, pressure drop and velocity per kind of process, converted from and
    /// to the model units l/s, Pa and m/s. current is the one instance shared by the module.
    /// </summary>
    public class CUnits : ICloneable
    {
        // Factor from the unit to its model unit, and the decimals shown.
        private static readonly Dictionary<unitId, Tuple<double, int>> sm_units = new Dictionary<unitId, Tuple<double, int>>
        {
            { unitId.uniLs, Tuple.Create(1.0, 1) }, { unitId.uniM3h, Tuple.Create(1 / 3.6, 0) }, { unitId.uniM3s, Tuple.Create(1000.0, 3) },
            { unitId.uniLmin, Tuple.Create(1 / 60.0, 1) }, { unitId.uniLh, Tuple.Create(1 / 3600.0, 0) }, { unitId.uniCfm, Tuple.Create(0.4719474, 0) },
            { unitId.uniPa, Tuple.Create(1.0, 0) }, { unitId.uniKPa, Tuple.Create(1000.0, 2) }, { unitId.uniBar, Tuple.Create(100000.0, 4) },
            { unitId.uniInWg, Tuple.Create(249.089, 3) }, { unitId.uniMs, Tuple.Create(1.0, 2) }, { unitId.uniFpm, Tuple.Create(0.00508, 0) }
        };
        private static readonly CUnits sm_current = new CUnits();

        public CUnits()
        {
            airQvUnitId = liqQvUnitId = waterQvUnitId = unitId.uniLs;
            airDpUnitId = unitId.uniPa;
            liqDpUnitId = unitId.uniKPa;
            airVeUnitId = liqVeUnitId = unitId.uniMs;
            massUnitId = unitId.uniKgs;
            powerUnitId = unitId.uniW;
            tempUnitId = unitId.uniCelsius;
            volUnitId = unitId.uniLiter;
        }

        public static CUnits current { get { return sm_current; } }

        public unitId airQvUnitId { get; set; }
        public unitId airDpUnitId { get; set; }
        public unitId airVeUnitId { get; set; }
        public unitId liqQvUnitId { get; set; }
        public unitId liqDpUnitId { get; set; }
        public unitId liqVeUnitId { get; set; }
        public unitId waterQvUnitId { get; set; }
        public unitId massUnitId { get; set; }
        public unitId powerUnitId { get; set; }
        public unitId tempUnitId { get; set; }
        public unitId volUnitId { get; set; }
        public unitId waterDpUnitId { get { return liqDpUnitId; } }
        public unitId steamQvUnitId { get { return liqQvUnitId; } set { liqQvUnitId = value; } }
        public unitId steamDpUnitId { get { return liqDpUnitId; } }
        public unitId lengthUnitId { get { return unitId.uniMm; } }
        public unitId lpUnitId { get { return unitId.uniDbA; } }

        public object Clone()
        {
            return MemberwiseClone();
        }

        /// <summary>
        /// toModelUnits converts a presentation value to the model unit, otherwise the other way.
        /// False, with value unchanged, when the unit has no conversion here.
        /// </summary>
        public bool convertQvUnits(processId pr, bool toModelUnits, ref double value) { return convert(unitsOf(pr)[0], toModelUnits, ref value); }
        public bool convertDpUnits(processId pr, bool toModelUnits, ref double value) { return convert(unitsOf(pr)[1], toModelUnits, ref value); }
        public bool convertVeUnits(processId pr, bool toModelUnits, ref double value) { return convert(unitsOf(pr)[2], toModelUnits, ref value); }

        public string qvToString(processId pr, float value) { return toString(unitsOf(pr)[0], value); }
        public string dpToString(processId pr, float value) { return toString(unitsOf(pr)[1], value); }
        public string veToString(processId pr, float value) { return toString(unitsOf(pr)[2], value); }

        /// <summary>
        /// Flow, pressure drop and velocity units: heating and cooling use the liquid units, the
        /// collector processes the water units, steam its own, and all others the air units.
        /// </summary>
        private unitId[] unitsOf(processId pr)
        {
            switch (pr)
            {
                case processId.generalHeating:
                case processId.generalCooling:  return new unitId[] { liqQvUnitId, liqDpUnitId, liqVeUnitId };
                case processId.prCollIntLo:
                case processId.prCollIntUp:
                case processId.prCollLengthA:
                case processId.prCollLengthB:
                case processId.prCollLengthC:   return new unitId[] { waterQvUnitId, waterDpUnitId, liqVeUnitId };
                case processId.prSteamFlow:     return new unitId[] { steamQvUnitId, steamDpUnitId, liqVeUnitId };
                default:                        return new unitId[] { airQvUnitId, airDpUnitId, airVeUnitId };
            }
        }

        private static bool convert(unitId unit, bool toModelUnits, ref double value)
        {
            Tuple<double, int> u;
            if (!sm_units.TryGetValue(unit, out u))
                return false;
            value = toModelUnits ? value * u.Item1 : value / u.Item1;
            return true;
        }

        private static string toString(unitId unit, float value)
        {
            Tuple<double, int> u;
            return value.ToString("F" + (sm_units.TryGetValue(unit, out u) ? u.Item2 : 1));
        }
    }
}
