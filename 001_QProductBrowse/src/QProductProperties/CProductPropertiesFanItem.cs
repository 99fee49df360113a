/*
 * Specialises product properties for fan part classes, whose diagrams and operation points come
 * from the AHU calculator held in the process info. Each method first maps the process to a system
 * type. Supply and extract air each get their own AHU system, and any other process except NONE
 * falls back to the product system. NONE makes the method return false. setOperationPoint reuses
 * getTechDiagram to get the diagram's pixel-to-value mapping at the given size, so both must use
 * the size the user clicked on.
 */
using System.IO;
using QProductBrowse.Interfaces;
using QProductBrowse.Common;
using MagiQpdSrv;
using System.Drawing;

namespace QProductProperties
{
    /// <summary>
    /// Only product items recognised as AHU items get diagrams here; for any other item the drawing
    /// methods return false.
    /// </summary>
    class CProductPropertiesFanItem : CProductPropertiesItem
    {
        /// <summary>
        /// Passes the caller's process info through, so the base copies it into this item's process
        /// info and into its family owner.
        /// </summary>
        public
        CProductPropertiesFanItem(partClassId pcId, string familyId, string sizeId, CConnectionSize conSize, CProcessInfo prInfo)
        :  base(pcId, familyId, sizeId, conSize, prInfo)
        {
        }

        /// <summary>
        /// Without process info the base resolves the item first and then builds its own process
        /// info.
        /// </summary>
        public
        CProductPropertiesFanItem(partClassId pcId, string familyId, string sizeId, CConnectionSize conSize)
        :  base(pcId, familyId, sizeId, conSize)
        {
        }

        public override bool
        getTechDiagram(processId process, out CDiagram diagram, out Image diagramPng, Size diagramSize)
        {
            // Both outputs are cleared so every false return leaves them defined; the diagram
            // object is created before the AHU check, so a false return can still hand back a
            // non-null diagram with no image.
            diagram = null;
            diagramPng = null;

            systemTypeId sysId = systemTypeId.PRODUCT;

            if(process == processId.NONE)
                return
                    false;
            // Example: SUPPLY_AIR draws the AHU supply air system, while a process other than
            // supply or extract air keeps PRODUCT.
            if(process == processId.SUPPLY_AIR)
                sysId = systemTypeId.AHU_SUPPLY_AIR;
            else
            if(process == processId.EXTRACT_AIR)
                sysId = systemTypeId.AHU_EXTRACT_AIR;

            diagram = new CDiagram();

            if(CProductItemUtils.isAHUProductItem(productItem))
            {
                // se CAHUProduct::FanModule::getTechDiagram(...)
                CAHUCalculator ahuCalculator = processInfo.ahuProduct;
                MemoryStream mStream = new MemoryStream();
                // The calculator fills both the diagram mapping and the PNG stream; the requested
                // size is passed as short values.
                if( ahuCalculator.drawTechDiagramPng(ref diagram, ref mStream, sysId, (short)diagramSize.Width, (short)diagramSize.Height) )
                {
                    diagramPng = Image.FromStream(mStream);
                    return true;
                }
            }

            return false;
        }

        public override bool
        getSoundGraph(processId process, out Image soundPng, Size soundSize)
        {
            soundPng = null;

            systemTypeId sysId = systemTypeId.PRODUCT;

            if(process == processId.NONE)
                return
                    false;
            if(process == processId.SUPPLY_AIR)
                sysId = systemTypeId.AHU_SUPPLY_AIR;
            else
            if(process == processId.EXTRACT_AIR)
                sysId = systemTypeId.AHU_EXTRACT_AIR;

            if(CProductItemUtils.isAHUProductItem(productItem))
            {
                CAHUCalculator ahuCalculator = processInfo.ahuProduct;
                MemoryStream mStream = new MemoryStream();
                // The spectrum is drawn at the requested size with fixed extra arguments; a false
                // result leaves soundPng null.
                if( ahuCalculator.drawSoundSpectrumPng(ref mStream, sysId, 0xff, 0, 0, (short)soundSize.Width, (short)soundSize.Height) )
                {
                    soundPng = Image.FromStream(mStream);
                    return true;
                }
            }
            return false;
        }

        public override void
        setOperationPoint(processId process, int x, int y, Size diagramSize, float? adjustment = null)
        {
            CDiagram diag;
            Image diagImg;
            // Redrawing the diagram at the clicked size gives the mapping from pixels to flow and
            // pressure; a click outside the plot area is ignored.
            if(getTechDiagram(process, out diag, out diagImg, diagramSize))
            {
                if( !diag.isPixelInsideDiagram(x, y) )
                    return;

                float fltQ = diag.xPixelToReal(x);
                float fltP = diag.yPixelToReal(y);

                if(CProductItemUtils.isAHUProductItem(productItem))
                {
                    systemTypeId sysId = systemTypeId.PRODUCT;
                    if(process == processId.SUPPLY_AIR)
                        sysId = systemTypeId.AHU_SUPPLY_AIR;
                    else
                        if(process == processId.EXTRACT_AIR)
                            sysId = systemTypeId.AHU_EXTRACT_AIR;

                    CAHUCalculator ahuCalculator = processInfo.ahuProduct;
                    if(ahuCalculator != null)
                    {
                        float flDpTotMin = 0f;
                        float flDpTotMax = 0f;
                        // The pressure is clamped to the stepless limits at the clicked flow: with
                        // limits 100 to 400 and a click at 450, fltP becomes 400.
                        ahuCalculator.getDpTotLimitsStepless(sysId, fltQ, ref flDpTotMin, ref flDpTotMax);
                        if(fltP < flDpTotMin) fltP = flDpTotMin;
                        if(fltP > flDpTotMax) fltP = flDpTotMax;

                        // Values read from the diagram are in presentation units and are converted
                        // back before storing; the adjustment is stored as 0, and nothing is
                        // stored when there is no AHU calculator.
                        fltQ = ahuCalculator.qvFromPresentationUnit(fltQ);
                        fltP = ahuCalculator.dpFromPresentationUnit(fltP);
                        processInfo.processInfo.addOperationPoint(process, fltQ, fltP, 0f, processInfo.connectionSize);
                    }
                }
            }
        }

        public override bool
        getOperationPoint(processId process, out COperationPoint op)
        {
            op = null;
            // op stays null and the result is false when the process has no stored point.
            if(processInfo.processInfo.hasOperationPoint(process))
            {
                op = processInfo.processInfo[ process ];
                return true;
            }
            return false;
        }
    }
}
