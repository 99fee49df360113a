/*
 * Revit command that lets the user pick a product of one preset class in the product browser and
 * then places it. SetProductClass must supply the class id and name before Execute runs; otherwise
 * the id stays 0 and the name null. Execute captures the active document and application and hands
 * them, with the class, to CProductStorage.AddProduct. A false result gives Failed, and exceptions
 * are journaled and also give Failed.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System;

namespace Welvidor.Mitator
{
    public class CProductClass : IExternalCommand
    {
        private UIDocument m_uiDoc;
        private Autodesk.Revit.ApplicationServices.Application m_app;
        private int m_classID;
        private string m_productClass;

        public virtual Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            string lineBreak;

            try
            {
                this.initCommand(commandData);

                // Disposing the storage flushes its telemetry queue, whatever the result.
                using (CProductStorage productStorage = new CProductStorage())
                {
                    // A false result covers both a cancelled browser and a failed load, and
                    // neither sets a message.
                    if (!productStorage.AddProduct(m_classID, m_productClass, m_uiDoc, m_app))
                        return Result.Failed;

                    return Result.Succeeded;
                }
            }
            catch (Exception ex)
            {
                message = "An unexpected error occurred during the command execution.\nPlease contact the provider for assistance.";
                lineBreak = "\n\r";
                commandData.Application.Application.WriteJournalComment(lineBreak + "Mitator Revit Plugin" + " exception:" + lineBreak + ex.GetType().Namespace + "::" + ex.GetType().Name +
                           "\n\r" + ex.Message + "\n\r" + ex.StackTrace, true);

                return Result.Failed;
            }
        }

        //***************************
        public void SetProductClass(int classID, string productClass)
        {
            m_classID = classID;
            m_productClass = productClass;
        }

        //*****************************************
        private void initCommand(ExternalCommandData commandData)
        {
            m_uiDoc = commandData.Application.ActiveUIDocument;
            m_app = commandData.Application.Application;
        }
    }
}
