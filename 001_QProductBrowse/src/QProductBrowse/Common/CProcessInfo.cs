/*
 * Holds a product's operation points in a list kept in insertion order, with at most one point per
 * process id. Adding a point for a process that already has one replaces it, and the new point
 * goes to the end, so operationPointAt indexes change after a replace. The public constructor and
 * empty both start from the private constructor's empty list.
 */
using System.Collections.Generic;
using System.Linq;
using MagiQpdSrv;

namespace QProductBrowse.Common
{
    public class CProcessInfo
    {
        private List<COperationPoint> m_operationPoints;

        public CProcessInfo(COperationPoint op) : this()
        {
            addOperationPoint(op);
        }

        public bool isEmpty { get { return m_operationPoints.Count == 0; } }
        public int operationPointCount { get { return m_operationPoints.Count; } }
        public IEnumerable<COperationPoint> operationPoints { get { return m_operationPoints; } }

        public COperationPoint this[processId process]
        {
            get { return operationPointByProcess(process); }
        }

        public static CProcessInfo empty { get { return new CProcessInfo(); } }

        public void addOperationPoint(COperationPoint op)
        {
            if (op == null) throw new System.ArgumentNullException("op");
            // An existing operation point of the same process is replaced by removing it first.
            var existingOp = this[op.processId];
            if (existingOp != null) m_operationPoints.Remove(existingOp);
            m_operationPoints.Add(op);
        }

        public COperationPoint addOperationPoint(processId pri, float qv_ls, float dp_pa, float adjustment, CConnectionSize cs)
        {
            var op = new COperationPoint();
            op.init(pri, qv_ls, dp_pa, adjustment, cs);
            addOperationPoint(op);
            return op;
        }

        /// <summary>
        /// Adds copies of the source points, so the source keeps its own objects. Points here for
        /// processes the source lacks are kept, and points for matching processes are replaced.
        /// </summary>
        public void copyFrom(CProcessInfo prInfo)
        {
            foreach (var sourceOp in prInfo.m_operationPoints)
            {
                var op = new COperationPoint();
                op.copyFrom(sourceOp);
                addOperationPoint(op);
            }
        }

        public bool hasOperationPoint(processId process)
        {
            return this[process] != null;
        }

        /// <summary>
        /// Returns the first point for the process, or null when there is none.
        /// </summary>
        public COperationPoint operationPointByProcess(processId process)
        {
            var ops = m_operationPoints.Where(op => op.processId == process);
            if (ops.Count() > 0)
            {
                return ops.FirstOrDefault();
            }
            return null;
        }

        /// <summary>
        /// Indexes follow list order; an index out of range throws ArgumentOutOfRangeException.
        /// </summary>
        public COperationPoint operationPointAt(int index)
        {
            return m_operationPoints[index];
        }

        private CProcessInfo()
        {
            m_operationPoints = new List<COperationPoint>();
        }
    }
}
