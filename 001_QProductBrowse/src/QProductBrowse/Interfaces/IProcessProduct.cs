/*
 * Contract for per-process product data: diagram and sound graph images made at a size the caller
 * gives, and an operation point. The operation point can be set from x and y positions with a
 * diagram size, or from a flow value, and then read back.
 */
namespace QProductBrowse.Interfaces {
    using System;
    using System.Drawing;

    using MagiQpdSrv;

    using QProductBrowse.Common;


    /// <summary>
    /// defines methods for obtaining process related info
    /// </summary>
    public interface IProcessProduct {

        
        bool getTechDiagram(processId process, out CDiagram diagram, out Image diagramPng, Size diagramSize);
        bool getSoundGraph(processId process, out Image soundPng, Size soundSize);
        void setOperationPoint(processId process, int x, int y, Size diagramSize, Nullable<float> adjustment);
        void setAdjustedOperationPoint(processId process, float qv_ls, Nullable<float> adjustment);
        bool getOperationPoint(processId process, out COperationPoint op);
    }
}
