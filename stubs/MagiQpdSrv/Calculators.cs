// Stand-ins for the product-database library's calculators (MagiQpdSrv): they hold no curves, so they
// draw no diagram or sound spectrum and report no data; callers take their 'not available' paths.
// Only the presentation-unit conversions and the A-weighted sum do their work.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace MagiQpdSrv
{
    public class CFlowProductCalculator
    {
        Dictionary<processId, unitId> m_qvUnits = new Dictionary<processId, unitId>(), m_dpUnits = new Dictionary<processId, unitId>();
        static readonly float[] s_aWeights = { -26.2f, -16.1f, -8.6f, -3.2f, 0f, 1.2f, 1.0f, -1.1f };

        public void setSoundValueLabel(string label) { }
        public void getProcessIdsForDiagram(ref processId[] ids) { ids = new processId[0]; }
        public processId getDefaultProcessId() { return processId.NONE; }
        public void setQvPresentationUnit(processId pr, unitId unit) { m_qvUnits[pr] = unit; }
        public void setDpPresentationUnit(processId pr, unitId unit) { m_dpUnits[pr] = unit; }
        public void setVePresentationUnit(processId pr, unitId unit) { }
        public void setOperationPointInModelUnitsCs(processId pr, float qv_ls, float dp_pa, CConnectionSize cs) { }
        public void setOperationPointInModelUnits(processId pr, float qv, float dp_pa) { }
        public bool isVelocityBasedModelled(processId pr) { return false; }
        public void setRecommendedAdjustmentRange(float open, float close) { }
        public void setRecommendedDpRange_pa(float min, float max) { }
        public void setOperationPoint(processId pr, float q, float dp) { }
        public bool hasSoundData(processId pr) { return false; }
        public bool hasAdjustment(processId pr) { return false; }
        public bool drawTechDiagramPng(ref CDiagram d, ref MemoryStream png, processId pr, short w, short h) { return false; }
        public bool drawSoundSpectrumPng(ref MemoryStream png, processId pr, int r, int g, int b, short w, short h) { return false; }
        public bool getDpTotLimits(processId pr, float q, ref float dpMin, ref float dpMax) { return false; }
        public bool getDpDgrLimits(processId pr, float q, ref float dpMin, ref float dpMax) { return false; }
        public void getDiagramRange(processId pr, ref float qMin, ref float qMax, ref float dpMin, ref float dpMax) { }
        public bool getAdjPos(processId pr, float q, float dp, ref float adjPos, bool flag) { return false; }
        public bool getDpTotAtAdjPos(processId pr, float q, float adjPos, ref float dp) { return false; }
        public bool getSoundPower(processId pr, float q, float dp, ref float[] bands) { return false; }

        /// A-weighted total of the octave bands 63 Hz .. 8 kHz.
        public float LpA(ref float[] bands)
        {
            return (float)(10 * Math.Log10(bands.Select((l, i) => Math.Pow(10, (l + s_aWeights[i]) / 10.0)).Sum()));
        }

        public float qvFromPresentationUnit(processId pr, float v) { return (float)CUnits.toModel(unit(m_qvUnits, pr), v); }
        public float dpFromPresentationUnit(processId pr, float v) { return (float)CUnits.toModel(unit(m_dpUnits, pr), v); }
        public float qvToPresentationUnit(processId pr, float v) { return v / (float)CUnits.toModel(unit(m_qvUnits, pr), 1); }
        public float dpToPresentationUnit(processId pr, float v) { return v / (float)CUnits.toModel(unit(m_dpUnits, pr), 1); }

        static unitId unit(Dictionary<processId, unitId> units, processId pr)
        {
            unitId u;
            return units.TryGetValue(pr, out u) ? u : unitId.uniNone;
        }
    }

    public class CRadiatorCalculator
    {
        public void setMassFlowPresentationUnit(unitId unit) { }
        public void setPowerPresentationUnit(unitId unit) { }
        public void setTemperaturePresentationUnit(unitId unit) { }
        public void setVolumePresentationUnit(unitId unit) { }
        public bool drawPowerDiagramPng(ref CDiagram d, ref MemoryStream png, float a, float b, short w, short h) { return false; }
    }

    public class CAHUCalculator
    {
        unitId m_qvUnit, m_dpUnit;

        public void setQvPresentationUnit(unitId unit) { m_qvUnit = unit; }
        public void setDpPresentationUnit(unitId unit) { m_dpUnit = unit; }
        public void setOperationPointInModelUnits(systemTypeId sys, float qv_ls, float dp_pa) { }
        public bool hasSupplyAir() { return false; }
        public bool hasExtractAir() { return false; }
        public bool hasSupplyAirSoundData() { return false; }
        public bool hasExtractAirSoundData() { return false; }
        public bool drawTechDiagramPng(ref CDiagram d, ref MemoryStream png, systemTypeId sys, short w, short h) { return false; }
        public bool drawSoundSpectrumPng(ref MemoryStream png, systemTypeId sys, int r, int g, int b, short w, short h) { return false; }
        public void getDpTotLimitsStepless(systemTypeId sys, float q, ref float dpMin, ref float dpMax) { }
        public float qvFromPresentationUnit(float v) { return (float)CUnits.toModel(m_qvUnit, v); }
        public float dpFromPresentationUnit(float v) { return (float)CUnits.toModel(m_dpUnit, v); }
    }

    public class CPumpCalculator
    {
        unitId m_qvUnit, m_dpUnit;

        public void setQvPresentationUnit(unitId unit) { m_qvUnit = unit; }
        public void setDpPresentationUnit(unitId unit) { m_dpUnit = unit; }
        public void setOperationPointInModelUnits(float qv, float dp) { }
        public bool hasCurveData() { return false; }
        public bool findCurvePointForNetwork(float q, float dp, ref float qOut, ref float dpOut) { return false; }
        public void setOperationPoint(float q, float dp) { }
        public bool drawTechDiagramPng(ref CDiagram d, ref MemoryStream png, short w, short h) { return false; }
        public float qvFromPresentationUnit(float v) { return (float)CUnits.toModel(m_qvUnit, v); }
        public float dpFromPresentationUnit(float v) { return (float)CUnits.toModel(m_dpUnit, v); }
    }
}
