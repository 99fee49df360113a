/*
 * An operation point holds one process's flow in l/s, velocity in m/s, total pressure drop in Pa,
 * sound level, adjustment and optional limits. Velocity is derived from flow only through setQv
 * and init when a connection size is given, using the connection area; static helpers convert in
 * both directions. COperationPointLimits keeps an open/close range and a pressure drop range, and
 * counts a range as set only when its upper bound is more than 0.00001 above its lower bound.
 */
using MagiQpdSrv;

namespace QProductBrowse.Common
{
    public class COperationPoint
    {
        /// <summary>
        /// All numeric values start at 0, and limits start as a new empty instance with no range
        /// set.
        /// </summary>
        public COperationPoint()
        {
            processId = processId.general;  // Init as a general operation point to a pump or a radiator.
            limits = COperationPointLimits.empty;
        }

        public COperationPoint(processId prId, float qvls, float dpTotpa, CConnectionSize cs)
        {
            init(prId, qvls, dpTotpa, cs);
            limits = COperationPointLimits.empty;
        }

        public float adjustment { get; set; }
        public float qv_ls { get; private set; }
        public float v_ms { get; private set; }
        public float dpTot_pa { get; set; }
        public float totalSound { get; set; }
        public processId processId { get; set; }
        public COperationPointLimits limits { get; set; }

        /// <summary>
        /// The outputs first get the model values in l/s, Pa and m/s. All three conversions always
        /// run, and only if every one succeeds are the outputs replaced; otherwise the model values
        /// are returned with false.
        /// </summary>
        public bool getPresentationValues(out float qv, out float dp, out float v, CUnits units = null)
        {
            if (units == null) units = CUnits.current;
            double qvT, dpT, vT;
            qvT = qv = qv_ls;
            dpT = dp = dpTot_pa;
            vT = v = v_ms;

            bool convOk = units.convertQvUnits(processId, false, ref qvT);
            if (!units.convertDpUnits(processId, false, ref dpT)) convOk = false;
            if (!units.convertVeUnits(processId, false, ref vT)) convOk = false;
            if (convOk)
            {
                qv = (float)qvT;
                dp = (float)dpT;
                v = (float)vT;
            }

            return convOk;
        }

        /// <summary>
        /// Every value is copied, but limits is assigned by reference, so both points then share
        /// one limits object and setThrottling or setDpRange on one shows in the other.
        /// </summary>
        public void copyFrom(COperationPoint op)
        {
            qv_ls = op.qv_ls;
            v_ms = op.v_ms;
            dpTot_pa = op.dpTot_pa;
            processId = op.processId;
            totalSound = op.totalSound;
            adjustment = op.adjustment;
            limits = op.limits;
        }

        /// <summary>
        /// Flow in l/s is velocity times area times 1000: 2 m/s through 0.02 m² gives 40 l/s.
        /// Returns 0 when no connection size is given.
        /// </summary>
        public static float velocityToFlow(float vm_s, CConnectionSize cs)
        {
            if (cs != null)
            {
                var area = cs.area_m2();
                var flow = vm_s * area * 1000.0;
                return (float)flow;
            }
            return 0;
        }

        /// <summary>
        /// The inverse of velocityToFlow: 40 l/s is 0.04 m³/s, and divided by 0.02 m² it gives 2
        /// m/s.
        /// </summary>
        public static float flowToVelocity(float qvls, CConnectionSize cs)
        {
            if (cs != null)
            {
                var area = cs.area_m2();
                var velocity = (qvls / 1000.0) / area;
                return (float)velocity;
            }
            return 0;
        }

        public void init(processId prId, float qvls, float dpTotpa, CConnectionSize cs)
        {
            setQv(qvls, cs);
            dpTot_pa = dpTotpa;
            processId = prId;
        }

        public void init(processId prId, float qvls, float dpTotpa, float adjstmnt, CConnectionSize cs)
        {
            init(prId, qvls, dpTotpa, cs);
            adjustment = adjstmnt;
        }
        
        public bool isInDpRange(float dpMin_pa, float dpMax_pa)
        {
            return dpTot_pa >= dpMin_pa && dpTot_pa <= dpMax_pa;
        }

        public bool isInFlowRange(float qvMin_ls, float qvMax_ls)
        {
            return qv_ls >= qvMin_ls && qv_ls <= qvMax_ls;
        }

        /// <summary>
        /// Without a connection size only the flow changes and v_ms keeps its previous value, which
        /// is 0 for a new point.
        /// </summary>
        public void setQv(float qvls, CConnectionSize cs)
        {
            qv_ls = qvls;
            if (cs != null)
            {
                v_ms = flowToVelocity(qvls, cs);
            }
        }
    }

    public class COperationPointLimits
    {
        public COperationPointLimits(float ol, float cl, float dpmin, float dpmax)
        {
            openLimit = ol;
            closeLimit = cl;
            dpMin_pa = dpmin;
            dpMax_pa = dpmax;
        }

        private COperationPointLimits()
        {
            resetThrottling();
            resetDpRange();
        }

        public float openLimit { get; private set; }
        public float closeLimit { get; private set; }
        public float dpMin_pa { get; private set; }
        public float dpMax_pa { get; private set; }

        /// <summary>
        /// With both bounds at 0 after a reset, or equal bounds, these report false.
        /// </summary>
        public bool isThrottlingSet { get { return closeLimit - openLimit > 0.000010; } }
        public bool isDpRangeSet { get { return dpMax_pa - dpMin_pa > 0.000010; } }
        /// <summary>
        /// Each read returns a new instance, so changing the limits of one point started from empty
        /// never affects another.
        /// </summary>
        public static COperationPointLimits empty { get { return new COperationPointLimits(); } }

        public void resetThrottling()
        {
            openLimit = 0;
            closeLimit = 0;
        }

        public void resetDpRange()
        {
            dpMin_pa = 0;
            dpMax_pa = 0;
        }

        /// <summary>
        /// Rejects ol &gt;= cl, keeps the old limits and returns false; setDpRange follows the same
        /// rule.
        /// </summary>
        public bool setThrottling(float ol, float cl)
        {
            if (ol < cl)
            {
                openLimit = ol;
                closeLimit = cl;
                return true;
            }
            return false;
        }

        public bool setDpRange(float dpmin_pa, float dpmax_Pa)
        {
            if (dpmin_pa < dpmax_Pa)
            {
                dpMin_pa = dpmin_pa;
                dpMax_pa = dpmax_Pa;
                return true;
            }
            return false;
        }
    }
}
