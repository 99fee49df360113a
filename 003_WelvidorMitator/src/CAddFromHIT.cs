/*
 * Reads a product description from the Windows clipboard as text and has it built into a family
 * placed in the active project. Execute first captures the active document and application, then
 * refuses family documents and section or elevation views, and only then runs the command. Running
 * it opens a CMcConn connection, turns the clipboard text into a UTF-16 MemoryStream held in
 * m_inputStream, and passes that stream to createAndInstallFamily. A false from any step gives
 * Failed; an exception is written to the Revit journal and also gives Failed.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Welvidor.RevitCommonUtils;
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace Welvidor.Mitator
{
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public partial class CAddFromHIT : IExternalCommand
    {
        private UIDocument m_uiDoc;
        private Autodesk.Revit.ApplicationServices.Application m_app;
        /// <summary>
        /// Filled by getDataFromClipboard and consumed by CMcConn.createAndInstallFamily, whose
        /// StreamReader closes it when disposed; it is null before a clipboard read.
        /// </summary>
        private Stream m_inputStream;

        //*********************************
        public virtual Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            string lineBreak;

            try
            {
                // Must run first, since checkValidView reads m_uiDoc.
                this.initCommand(commandData);

                if (!this.checkValidView())
                    return Result.Failed;

                if (!runCommand())
                    return Result.Failed;

                return Result.Succeeded; //end of try
            }
            catch (Exception ex)
            {
                message = "An unexpected error occurred during the command execution.\nPlease contact the provider for assistance.";
                lineBreak = "\n\r";

                // Passing true makes Revit time-stamp the journal entry, which holds the exception
                // type with its namespace, its message and its stack trace.
                commandData.Application.Application.WriteJournalComment(lineBreak + "Mitator Revit Plugin" + " exception:" + lineBreak + ex.GetType().Namespace + "::" + ex.GetType().Name + "\n\r" + ex.Message + "\n\r" + ex.StackTrace, true);

                return Result.Failed;
            }
        }

        //*****************************************
        private void initCommand(ExternalCommandData commandData)
        {
            m_uiDoc = commandData.Application.ActiveUIDocument;
            m_app = commandData.Application.Application;
        }

        //******************************
        private bool runCommand()
        {
            // Disposing the connection flushes its statistics queue on every way out of this
            // block, including the early returns.
            using (CMcConn connection = new CMcConn())
            {
                if (!connection.initialize())
                    return false;

                // When the clipboard holds no text the command ends as Failed and the user sees no
                // message.
                if (!getDataFromClipboard())
                {
                    return false;
                }

                if (!connection.createAndInstallFamily(m_uiDoc, m_app, m_inputStream))
                {
                    return false;
                }
            }

            return true;
        }

        //***************************
        private bool checkValidView()
        {
            if (m_uiDoc.Document.IsFamilyDocument)
            {
                System.Windows.Forms.MessageBox.Show("Command not allowed in family document", "Mitator Revit Plugin", System.Windows.Forms.MessageBoxButtons.OK);
                return false;
            }
            if (m_uiDoc.ActiveView.ViewType == ViewType.Section || m_uiDoc.ActiveView.ViewType == ViewType.Elevation)
            {
                System.Windows.Forms.MessageBox.Show("This type of component cannot be placed in elevation or section view", "Mitator Revit Plugin", System.Windows.Forms.MessageBoxButtons.OK);
                return false;
            }
            return true;
        }

        //***************************
        private bool getDataFromClipboard()
        {
            if (!Clipboard.ContainsText())
                return false;

            m_inputStream = generateStreamFromString(Clipboard.GetText());
            return true;
        }

        //***************************
        private MemoryStream generateStreamFromString(string s)
        {
            // Encoding.Unicode (UTF-16 little-endian) must match the StreamReader encoding in
            // CMcConn.createAndInstallFamily, or the XML text would be decoded wrongly.
            return new MemoryStream(Encoding.Unicode.GetBytes(s));
        }
    }
}
