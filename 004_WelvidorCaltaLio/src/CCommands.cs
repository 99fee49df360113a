using System.IO;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace Welvidor.CaltaLio
{
    //
    //	Web configurator: the selected product is made into a family and placed.
    //
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class CAddFromConfigurator : IExternalCommand
    {
        public virtual Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            UIDocument uiDoc = commandData.Application.ActiveUIDocument;
            Stream xmlStream = new MemoryStream();
            double flow = 0, coolingPower = 0, heatingPower = 0, coolingPressureDrop = 0, heatingPressureDrop = 0, coolingFlow = 0, heatingFlow = 0;

            using (CMcConn connection = new CMcConn())
            {
                connection.currentCommand = "QUAVEVEL_SELECT";
                if (connection.initialize("ChilledBeams") && connection.checkValidView(uiDoc)
                    && connection.executeWebConfigurator("WebConfigurator.exe", connection.currentCommand,
                           connection.configuratorUrl + "?sessionID=" + connection.sessionID() + "&category=" + connection.productCategory(), "CaltaLio product configurator")
                    && connection.getResultsFromConfigurator()
                    && connection.createXmlForFamilyCreator(ref xmlStream, ref flow, ref coolingPower, ref heatingPower, ref coolingPressureDrop, ref heatingPressureDrop, ref coolingFlow, ref heatingFlow)
                    && connection.createAndInstallFamily(uiDoc, commandData.Application.Application, xmlStream))
                    return Result.Succeeded;
            }
            return Result.Failed;
        }
    }

    //
    //	DXF file chosen on this computer.
    //
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class CAddFromDxfFile : IExternalCommand
    {
        public virtual Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            UIDocument uiDoc = commandData.Application.ActiveUIDocument;

            using (CMcConnAcon connection = new CMcConnAcon())
            {
                if (connection.initialize("QUAVEVEL_ACON_FILE") && connection.checkValidView(uiDoc) && connection.openLocalFile()
                    && connection.createAndInstallFamily(uiDoc, commandData.Application.Application))
                    return Result.Succeeded;
            }
            return Result.Failed;
        }
    }

    //
    //	DXF file downloaded from a URL.
    //
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class CAddFromDxfUrl : IExternalCommand
    {
        public virtual Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            UIDocument uiDoc = commandData.Application.ActiveUIDocument;

            using (CMcConnAcon connection = new CMcConnAcon())
            {
                if (connection.initialize("QUAVEVEL_ACON_URL") && connection.checkValidView(uiDoc) && connection.promptForUrl() && connection.downloadFile()
                    && connection.createAndInstallFamily(uiDoc, commandData.Application.Application))
                    return Result.Succeeded;
            }
            return Result.Failed;
        }
    }
}
