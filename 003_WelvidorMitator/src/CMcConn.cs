/*
 * Turns an XML product description into a Revit family, places one instance of it in the project
 * and records each successful insert in usage statistics. createAndInstallFamily decodes a UTF-16
 * stream into XML and stamps in the template folder and DDQ path set by initialize, which must run
 * first. installFamily then builds a family from the template named by the product class and saves
 * it under the product ID in the temp folder. It loads and places that family in one transaction
 * and deletes the file. Private helpers list supply air and hydronic systems by display name.
 * Disposing flushes the statistics queue.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.UI;
using Welvidor.RevitCommonUtils;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using Autodesk.Revit.DB.Structure;

namespace Welvidor.Mitator
{
    public class CMcConn : IDisposable
    {
        private string m_templateFolder;
        private string m_ddqFilePath;
        private string m_qpdFilePath;
        private CPluginStats m_pluginStats;

        private List<AirSystem> m_supplyAirSystems;
        private List<PipeSystem> m_supplyCoolingPipeSystems;
        private List<PipeSystem> m_returnCoolingPipeSystems;
        private List<PipeSystem> m_supplyHeatingPipeSystems;
        private List<PipeSystem> m_returnHeatingPipeSystems;

        //*********************
        public CMcConn()
        {
            m_templateFolder = string.Empty;
            m_ddqFilePath = string.Empty;
            m_qpdFilePath = string.Empty;
            // Creating a CMcConn already creates and initializes the statistics client, before
            // initialize or any product work runs.
            m_pluginStats = new CPluginStats();
        }

        //*********************************
        private void closePluginStats()
        {
            m_pluginStats.closeStatsDB();
        }

        //*********************************
        public bool initialize()
        {
            // Both paths are rooted at the folder holding this DLL, so the templates and the DDQ
            // file must be installed beside it.
            string assemblyFolder = Path.GetDirectoryName(this.GetType().Assembly.Location);

            m_templateFolder = assemblyFolder + "\\FamilyTemplates";
            m_ddqFilePath = assemblyFolder + "\\MagiQpd.ddq";

            return true;
        }

        //*********************************
        public bool createAndInstallFamily(UIDocument uiDoc, Autodesk.Revit.ApplicationServices.Application app, Stream inputStream)
        {
            XmlDocument familyXml = new XmlDocument();
            // By default, disposing the reader also closes the input stream; text that is not
            // well-formed XML throws XmlException here, which CAddFromHIT.Execute catches and
            // journals.
            using (StreamReader reader = new StreamReader(inputStream, Encoding.Unicode))
                familyXml.LoadXml(reader.ReadToEnd());

            // These calls replace whatever the incoming XML held for these elements, or create the
            // elements if they are absent.
            setXmlValue(familyXml, "TemplateFolder", m_templateFolder);
            setXmlValue(familyXml, "DDQ/Filename", m_ddqFilePath);

            if (!installFamily(uiDoc, app, familyXml))
                return false;

            // Statistics are recorded only after a successful install; the product class name
            // becomes the product code and ProductID the variant code.
            m_pluginStats.addInsertStats(uiDoc, familyXml.DocumentElement["QPDClass"]["Name"].InnerText, familyXml.DocumentElement["ProductID"].InnerText);
            return true;
        }

        //*********************************
        internal static void setXmlValue(XmlDocument xml, string path, string value)
        {
            // Walks the slash-separated path from the root element, at each step taking the first
            // child element of that name or appending a new empty one, then sets the last node's
            // text, replacing its whole content. For example, "DDQ/Filename" on an empty
            // CreateFamily root adds a DDQ child holding a Filename child with the value; a second
            // call with the same path reuses both elements and changes only the text. The document
            // must already have a root element.
            XmlNode node = xml.DocumentElement;
            foreach (string name in path.Split('/'))
                node = node[name] ?? node.AppendChild(xml.CreateElement(name));
            node.InnerText = value;
        }

        //*********************************
        internal static bool installFamily(UIDocument uiDoc, Autodesk.Revit.ApplicationServices.Application app, XmlDocument familyXml)
        {
            // The family is made from the class template and named after the product, then loaded
            // and placed in one transaction.
            XmlElement root = familyXml.DocumentElement;
            // The file name is the ProductID text plus .rfa, so ProductID ABC123 gives ABC123.rfa
            // in the user's temp folder, and that file name becomes the family name on load.
            string familyFile = Path.Combine(Path.GetTempPath(), root["ProductID"].InnerText + ".rfa");

            // A class name K gives the template path TemplateFolder\K.rft, which must exist.
            Document familyDoc = app.NewFamilyDocument(root["TemplateFolder"].InnerText + "\\" + root["QPDClass"]["Name"].InnerText + ".rft");
            familyDoc.SaveAs(familyFile);
            // The family document is closed without saving again because SaveAs has already
            // written it; only the file on disk is used from here on.
            familyDoc.Close(false);

            // The command runs in manual transaction mode, so loading and placing need this
            // transaction around them.
            using (Transaction transaction = new Transaction(uiDoc.Document, "Add product"))
            {
                transaction.Start();
                Family family;
                // Returning here disposes the transaction without Commit, which rolls back
                // whatever it held.
                if (!uiDoc.Document.LoadFamily(familyFile, out family))
                    return false;
                // Only the first type of the loaded family is placed.
                FamilySymbol symbol = (FamilySymbol)uiDoc.Document.GetElement(family.GetFamilySymbolIds().First());
                // An inactive type must be activated, inside an open transaction, before instances
                // of it can be created.
                symbol.Activate();
                // The instance is placed at the model origin as a non-structural element.
                uiDoc.Document.Create.NewFamilyInstance(XYZ.Zero, symbol, StructuralType.NonStructural);
                transaction.Commit();
            }
            // The temp file is deleted only after the commit; the loaded family stays in the
            // project.
            StaticUtils.deleteDiskFile(familyFile);
            return true;
        }

        //********************************************
        private List<AirSystem> getAirSystems(UIDocument uiDoc, DuctSystemType airType)
        {
            // Collects MechanicalSystem elements whose system type equals airType and that pass
            // isAirSystemValid, pairs each with its display name and returns them sorted by that
            // name; a project with no matching systems gives an empty list.
            List<AirSystem> airSystems = new List<AirSystem>();

            FilteredElementCollector filterMechanicalSystem = new FilteredElementCollector(uiDoc.Document);
            filterMechanicalSystem.WherePasses(new ElementClassFilter(typeof(MechanicalSystem)));
            IList<Element> list = filterMechanicalSystem.ToElements();

            for (int i = 0; i < list.Count; i++)
            {
                Element element = list[i];
                MechanicalSystem system = element as MechanicalSystem;
                // The class filter already limits the elements to MechanicalSystem, so this check
                // only guards the cast.
                if (system != null)
                {
                    if (system.SystemType == airType)
                    {
                        if (isAirSystemValid(system))
                        {
                            string systemName = getAirSystemName(uiDoc, system);

                            AirSystem airSystem = new AirSystem();
                            airSystem.SystemName = systemName;
                            airSystem.System = system;

                            airSystems.Add(airSystem);
                        }
                    }
                }
            }

            AirSystemComparer airSystemComparer = new AirSystemComparer();
            airSystems.Sort(airSystemComparer);
            return airSystems;
        }

        //****************************************************************************
        private List<PipeSystem> getPipingSystems(UIDocument uiDoc, PipeSystemType pipeType, bool isCooling)
        {
            // Follows the same pattern as getAirSystems for piping systems of pipeType, but
            // isCooling selects the temperature test and systems with an empty display name are
            // left out.
            List<PipeSystem> pipeSystems = new List<PipeSystem>();

            FilteredElementCollector filterPipeSystem = new FilteredElementCollector(uiDoc.Document);
            filterPipeSystem.WherePasses(new ElementClassFilter(typeof(PipingSystem)));
            IList<Element> list = filterPipeSystem.ToElements();

            for (int i = 0; i < list.Count; i++)
            {
                Element element = list[i];
                PipingSystem system = element as PipingSystem;
                if (system != null)
                {
                    if (system.SystemType == pipeType)
                    {
                        if (isPipingSystemValid(system, isCooling))
                        {
                            string systemName = this.getPipingSystemName(uiDoc, system);
                            // The name always contains pipingSystem.Name, so it is empty only when
                            // the system has no name, no system number and no nonzero temperature.
                            if (systemName.Length > 0)
                            {
                                PipeSystem pipeSystem = new PipeSystem();
                                pipeSystem.SystemName = systemName;
                                pipeSystem.System = system;

                                pipeSystems.Add(pipeSystem);
                            }
                        }
                    }
                }
            }

            PipeSystemComparer pipeSystemComparer = new PipeSystemComparer();
            pipeSystems.Sort(pipeSystemComparer);
            return pipeSystems;
        }

        //*************************************************************************
        private string getAirSystemName(UIDocument uiDoc, MechanicalSystem mechanicalSystem)
        {
            // The display name is the SystemNmbr value, when read as non-empty, then " - " and the
            // system name: number 57 with name Supply 1 gives "57 - Supply 1", and no number gives
            // "Supply 1".
            string systemName, systemNmbr;
            systemName = systemNmbr = "";

            using (CElementParameters systemParams = new CElementParameters(mechanicalSystem))
            {
                systemParams.tryGetValue(CSharedParamId.SystemNmbr, ref systemNmbr);
            }

            if (systemNmbr != "")
                systemName = string.Format("{0} - ", systemNmbr);

            return string.Format("{0}{1}", systemName, mechanicalSystem.Name);
        }

        //*************************************************************************
        private string getPipingSystemName(UIDocument uiDoc, PipingSystem pipingSystem)
        {
            // Built like getAirSystemName and then extended with a temperature: number H2, name
            // Heat and a read value of 60.0 give "H2 - Heat / 60".
            string systemName, systemNmbr;
            systemName = systemNmbr = "";
            double systemFlowTypeVal = 0.0;

            using (CElementParameters systemParams = new CElementParameters(pipingSystem))
            {
                systemParams.tryGetValue(CSharedParamId.SystemNmbr, ref systemNmbr);
            }

            if (systemNmbr != "")
                systemName = string.Format("{0} - ", systemNmbr);

            systemName = string.Format("{0}{1}", systemName, pipingSystem.Name);

            // A second wrapper reads a built-in parameter given by its raw id, converted to
            // Celsius display units.
            using (CElementParameters systemParams = new CElementParameters(pipingSystem))
            {
                systemParams.tryGetValue(unchecked((BuiltInParameter)(-1140217)), ref systemFlowTypeVal, DisplayUnitType.DUT_CELSIUS);
            }

            // A value of 0.0 counts as no value, so a real 0 °C adds nothing; Convert.ToInt32
            // rounds half to even, so 60.5 shows as 60 and 61.5 as 62.
            if (systemFlowTypeVal != 0.0)
            {
                int systemFlowType = Convert.ToInt32(systemFlowTypeVal);
                systemName = string.Format("{0} / {1}", systemName, systemFlowType.ToString());
            }

            return systemName;
        }

        //*********************************
        private bool isAirSystemValid(MechanicalSystem mechanicalSystem)
        {
            // Only the first duct terminal that has a connector decides: the system is valid when
            // that terminal's first connector is supply air flowing In, and invalid otherwise.
            // Elements that are not duct-terminal family instances, and terminals without
            // connectors, are passed over, so a system with no such terminal is valid.
            using (ElementSetIterator enumerator = mechanicalSystem.Elements.ForwardIterator())
            {
                FamilyInstance familyInstance;
                while (enumerator.MoveNext())
                {
                    familyInstance = enumerator.Current as FamilyInstance;
                    if (familyInstance != null && familyInstance.Category.Id.IntegerValue == (int)BuiltInCategory.OST_DuctTerminal)
                    {
                        using (ConnectorSetIterator cons = familyInstance.MEPModel.ConnectorManager.Connectors.ForwardIterator())
                        {
                            if (cons.MoveNext())
                            {
                                Connector con = (Connector)cons.Current;
                                if (con.DuctSystemType == DuctSystemType.SupplyAir && con.Direction == FlowDirectionType.In)
                                    return true;
                                else
                                    return false;
                            }
                        }

                    }
                }
            }

            return true;
        }

        //*************************
        private bool isPipingSystemValid(PipingSystem pipingSystem, bool isCooling)
        {
            // Family instances are checked in system order. Each one needs a piping connector tied
            // to a system that is hydronic supply flowing In or Bidirectional, and another that is
            // hydronic return flowing Out or Bidirectional; an instance missing either gives
            // false. Elements that are not family instances, such as pipe segments, are skipped.
            // isSupplyDown is never set to false, so a system with no family instances, or whose
            // instances all pass the temperature test, is valid.
            bool isSupplyDown = true;
            FamilyInstance familyInstance;
            using (ElementSetIterator enumerator = pipingSystem.Elements.ForwardIterator())
            {
                while (enumerator.MoveNext())
                {
                    Element element = (Element)enumerator.Current;
                    familyInstance = element as FamilyInstance;
                    if (familyInstance != null)
                    {
                        bool isSupplyOk = false;
                        bool isReturnOk = false;

                        using (ConnectorSetIterator enu = familyInstance.MEPModel.ConnectorManager.Connectors.ForwardIterator())
                        {
                            while (enu.MoveNext())
                            {
                                Connector connector = (Connector)enu.Current;
                                if (connector.Domain == Domain.DomainPiping && connector.MEPSystem != null)
                                {
                                    // The cooling and heating branches apply the same connector
                                    // tests; isCooling matters only for the temperature check
                                    // below.
                                    if (isCooling)
                                    {
                                        //cooling
                                        if (connector.PipeSystemType == PipeSystemType.SupplyHydronic) //supply
                                        {
                                            if (connector.AssignedFlowDirection == FlowDirectionType.In || connector.AssignedFlowDirection == FlowDirectionType.Bidirectional)
                                            {
                                                isSupplyOk = true;
                                                continue;
                                            }
                                        }
                                        else if (connector.PipeSystemType == PipeSystemType.ReturnHydronic)//return
                                        {
                                            if (connector.AssignedFlowDirection == FlowDirectionType.Out || connector.AssignedFlowDirection == FlowDirectionType.Bidirectional)
                                            {
                                                isReturnOk = true;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        //heating
                                        if (connector.PipeSystemType == PipeSystemType.SupplyHydronic) //supply
                                        {
                                            if (connector.AssignedFlowDirection == FlowDirectionType.In || connector.AssignedFlowDirection == FlowDirectionType.Bidirectional)
                                            {
                                                isSupplyOk = true;
                                                continue;
                                            }
                                        }
                                        else if (connector.PipeSystemType == PipeSystemType.ReturnHydronic)//return
                                        {
                                            if (connector.AssignedFlowDirection == FlowDirectionType.Out || connector.AssignedFlowDirection == FlowDirectionType.Bidirectional)
                                            {
                                                isReturnOk = true;
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        // Both temperatures start at 0.0 for each instance, and the check below
                        // treats 0.0 as not set.
                        double receiveTemperature = 0.0;
                        double supplyTemperature = 0.0;
                        using (ParameterSetIterator para = element.Parameters.ForwardIterator())
                        {
                            // The loop runs once per parameter, but parameter.Element is the
                            // instance itself, so each pass reads the same two values again.
                            while (para.MoveNext())
                            {
                                Parameter parameter = (Parameter)para.Current;
                                CElementParameters elemParams;

                                using (elemParams = new CElementParameters(parameter.Element))
                                {
                                    elemParams.tryGetValue(CParamId.ReceiveTemperature, ref receiveTemperature);
                                }
                                using (elemParams = new CElementParameters(parameter.Element))
                                {
                                    elemParams.tryGetValue(CParamId.SupplyTemperature, ref supplyTemperature);
                                }
                            }
                        }

                        if (isSupplyOk && isReturnOk)
                        {
                            // For cooling, receive below supply moves on to the next instance.
                            // Otherwise the system is invalid when both temperatures are set, and
                            // valid at once when either is 0.0. For example, supply 16 and receive
                            // 14 continues, supply 14 and receive 16 gives false, and receive 0
                            // with supply 0 gives true.
                            if (isCooling)
                            {
                                if (receiveTemperature < supplyTemperature)
                                {
                                    isSupplyDown = true;
                                }
                                else if (receiveTemperature != 0.0 && supplyTemperature != 0.0)
                                {
                                    return false;
                                }
                                else
                                {
                                    return true;
                                }
                            }
                            else
                            {
                                if (isCooling == true)
                                    continue;

                                // Heating mirrors this with the test reversed: supply 40 and
                                // receive 60 continues, and supply 60 and receive 40 gives false.
                                if (receiveTemperature > supplyTemperature)
                                {
                                    isSupplyDown = true;
                                }
                                else if (receiveTemperature != 0.0 && supplyTemperature != 0.0)
                                {
                                    return false;
                                }
                                else
                                {
                                    return true;
                                }
                            }
                        }
                        else
                        {
                            // An instance lacking either matching connector makes the result
                            // false, whatever the other instances give.
                            return false;
                        }
                    }

                }
            }

            return isSupplyDown;
        }

        //************************************************************************************
        private MechanicalSystem getSelectedAirSystem(string systemName, List<AirSystem> systems)
        {
            // Matches the display name exactly, with case counting, and returns the first match in
            // list order, so duplicate names in a sorted list resolve to the earliest; no match
            // gives null.
            foreach (AirSystem airSys in systems)
            {
                if (airSys.SystemName == systemName)
                {
                    return airSys.System;
                }
            }
            return null;
        }

        //*********************************
        protected virtual void Dispose(bool disposing)
        {
            // Disposing the connection flushes the statistics queue; nothing else is released.
            if (disposing)
            {
                closePluginStats();
            }
        }

        //*************************
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
