// Replacement for the product-database library (MagiQpdSrv): unit labels and the small value types
// (connection size, property item, diagram mapping) its callers use.
using System;
using System.Collections.Generic;

namespace MagiQpdSrv
{
    public class CUnits
    {
        // label and factor to the model unit (mm, l/s, Pa, m/s, dB, W, °C, kg/s, l)
        static readonly Dictionary<unitId, Tuple<string, double>> s_units = new Dictionary<unitId, Tuple<string, double>>
        {
            { unitId.uniMm, Tuple.Create("mm", 1.0) }, { unitId.uniCm, Tuple.Create("cm", 10.0) },
            { unitId.uniM, Tuple.Create("m", 1000.0) }, { unitId.uniInch, Tuple.Create("in", 25.4) },
            { unitId.uniLs, Tuple.Create("l/s", 1.0) }, { unitId.uniLmin, Tuple.Create("l/min", 1 / 60.0) },
            { unitId.uniLh, Tuple.Create("l/h", 1 / 3600.0) }, { unitId.uniM3h, Tuple.Create("m³/h", 1 / 3.6) },
            { unitId.uniM3s, Tuple.Create("m³/s", 1000.0) }, { unitId.uniCfm, Tuple.Create("cfm", 0.4719474) },
            { unitId.uniPa, Tuple.Create("Pa", 1.0) }, { unitId.uniKPa, Tuple.Create("kPa", 1000.0) },
            { unitId.uniBar, Tuple.Create("bar", 100000.0) }, { unitId.uniInWg, Tuple.Create("in.wg", 249.089) },
            { unitId.uniMs, Tuple.Create("m/s", 1.0) }, { unitId.uniFpm, Tuple.Create("fpm", 0.00508) },
            { unitId.uniDbA, Tuple.Create("dB(A)", 1.0) }, { unitId.uniGenericNoise, Tuple.Create("dB", 1.0) },
            { unitId.uniW, Tuple.Create("W", 1.0) }, { unitId.uniKW, Tuple.Create("kW", 1000.0) },
            { unitId.uniSpecificPower, Tuple.Create("kW/(m³/s)", 1.0) },
            { unitId.uniCelsius, Tuple.Create("°C", 1.0) }, { unitId.uniFahrenheit, Tuple.Create("°F", 1.0) },
            { unitId.uniKgs, Tuple.Create("kg/s", 1.0) }, { unitId.uniKgh, Tuple.Create("kg/h", 1 / 3600.0) },
            { unitId.uniLiter, Tuple.Create("l", 1.0) }, { unitId.uniM3, Tuple.Create("m³", 1000.0) }
        };

        public static void getUnitLabel(unitId unit, ref string label)
        {
            Tuple<string, double> u;
            label = s_units.TryGetValue(unit, out u) ? u.Item1 : "";
        }

        internal static double toModel(unitId unit, double value)
        {
            Tuple<string, double> u;
            return s_units.TryGetValue(unit, out u) ? value * u.Item2 : value;
        }
    }

    public class CConnectionSize
    {
        public float width { get; set; }
        public float height { get; set; }
        public bool rectangular { get; set; }
        public bool isRectangular() { return rectangular; }
    }

    public class CPropertyItem
    {
        public string desc { get; internal set; }
        public string txtValue { get; set; }
    }

    /// The calculators draw no diagrams, so a diagram never maps pixels to values.
    public class CDiagram
    {
        public bool isPixelInsideDiagram(int x, int y) { return false; }
        public float xPixelToReal(int x) { return 0f; }
        public float yPixelToReal(int y) { return 0f; }
    }
}
