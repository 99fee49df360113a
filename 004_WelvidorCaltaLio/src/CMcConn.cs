/*
 * Connects a Revit plugin to an external web product configurator and turns its result into a
 * placed family instance. initialize reads the configurator URLs, makes a random session ID and
 * fixes the template, DDQ, QPD and result-XML paths. executeWebConfigurator then runs the external
 * configurator program. getResultsFromConfigurator downloads the session's result into the
 * result-XML path, and createXmlForFamilyCreator reads that file to write a family-creator XML
 * stream, which createAndInstallFamily loads to build, load and place the family. uninitialize,
 * also reached through Dispose, deletes the temporary files and closes the statistics database.
 */
using System;
using System.IO;
using System.Reflection;
using System.Diagnostics;
using System.Windows.Forms;
using System.Text;
using System.Security.Cryptography;
using System.Net;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Microsoft.Win32;
using Welvidor;
using Welvidor.RevitCommonUtils;
using System.Collections.Generic;
using System.IO.Packaging;
using System.Linq;
using System.Xml;

namespace Welvidor.CaltaLio
{
  public class CMcConn : IDisposable
  {
    /// <summary>
    /// Hex session ID made in initialize and appended to the download URL, so the downloaded result
    /// belongs to this session.
    /// </summary>
    string					m_sessionID;
    string					m_productCategory;
    /// <summary>
    /// Folder of .rft templates; createAndInstallFamily gets a template from it by product class
    /// name.
    /// </summary>
    string					m_templatePath;
    string					m_ddqFilePath;
    string					m_qpdFilePath;
    /// <summary>
    /// Shared result file: getResultsFromConfigurator writes it or replaces it,
    /// createXmlForFamilyCreator reads it, and uninitialize deletes it.
    /// </summary>
    string					m_resultXmlFilePath;
    /// <summary>
    /// Default URLs; readRegistry passes these fields by ref, so they are the starting values any
    /// registry read works from.
    /// </summary>
    string					m_configuratorUrl = "http://select.configurator.example/";
    string					m_configuratorResponseUrl = "http://select.configurator.example/api/GetSessionProductXml/";
    /// <summary>
    /// Statistics database: opened in initialize, written after each successful install, and closed
    /// in uninitialize.
    /// </summary>
    CPluginStats			m_pluginStats = new CPluginStats();
    string					m_currentCommand;
    public Updater		m_updater;
    //
    //	constructor
    //
    public CMcConn()
    {
      m_sessionID = null;
      m_productCategory = null;
      m_templatePath = null;
      m_ddqFilePath = null;
      m_qpdFilePath = null;
      m_resultXmlFilePath = null;
      // The updater executable is expected next to this assembly.
      m_updater = new Updater(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\PluginUpdater.exe", "mcrev", "CaltaLio Revit plugin", "CaltaLio", true);
    }
    //
    //	initialize, uninitialize
    //
    public Boolean initialize(string category)
    {
      Byte[] randomBytes = null;

      m_productCategory = category;

      // readRegistry always returns true, so this early return is never taken as the code stands.
      if (!readRegistry())
        return false;

      // Create session id
      try
      {
        // 16 random bytes give 32 hex characters after the hyphens are removed.
        // BitConverter.ToString gives "0A-1B-…" (47 characters), and Replace strips the 15
        // hyphens.
        randomBytes = new Byte[16];
        using (RNGCryptoServiceProvider rng = new RNGCryptoServiceProvider())
          rng.GetBytes(randomBytes);
        m_sessionID = BitConverter.ToString(randomBytes);
        m_sessionID = m_sessionID.Replace("-", "");
      }
      catch (Exception e)
      {
        MessageBox.Show(e.Message, "CaltaLio Revit Plugin", MessageBoxButtons.OK);
        return false;
      }

      //
      //	Get DLL path for temp files
      //
      string pluginPath = Path.GetDirectoryName(GetType().Assembly.Location);
      // All fixed paths sit beside the plugin assembly, while the QPD and result paths are fresh
      // temporary files for this session.
      m_templatePath = pluginPath + "\\FamilyTemplates";
      m_ddqFilePath = pluginPath + "\\MagiQpd.ddq";
      m_qpdFilePath = StaticUtils.getTempFileName();
      m_resultXmlFilePath = StaticUtils.getTempFileName();


      // Opened here and closed in uninitialize, so each initialize should be paired with an
      // uninitialize or Dispose.
      m_pluginStats.initializeStatsDB();
      return true;
    }

    public void uninitialize()
    {
      // Deletes whatever m_resultXmlFilePath holds at this point, which may be the downloaded file
      // that replaced the original temp file.
      StaticUtils.deleteDiskFile(m_qpdFilePath);
      StaticUtils.deleteDiskFile(m_resultXmlFilePath);
      m_pluginStats.closeStatsDB();
    }

    //
    //	read Magi configurator url from register
    //
    public Boolean readRegistry()
    {
      // Because || short-circuits, a failed first HKCU read skips the second one. Any failure at
      // HKCU leads to reading both values from HKLM, which may overwrite a value already read from
      // HKCU.
      if (!StaticUtils.readStringFromRegistry("HKEY_CURRENT_USER\\Software\\Quavevel Group\\Quavevel Group Revit plugin\\General\\Settings", "SelectConfiguratorURL", ref m_configuratorUrl)
      || !StaticUtils.readStringFromRegistry("HKEY_CURRENT_USER\\Software\\Quavevel Group\\Quavevel Group Revit plugin\\General\\Settings", "SelectConfiguratorResponseURL", ref m_configuratorResponseUrl))
      {
        StaticUtils.readStringFromRegistry("HKEY_LOCAL_MACHINE\\Software\\Quavevel Group\\Quavevel Group Revit plugin\\General\\Settings", "SelectConfiguratorURL", ref m_configuratorUrl);
        StaticUtils.readStringFromRegistry("HKEY_LOCAL_MACHINE\\Software\\Quavevel Group\\Quavevel Group Revit plugin\\General\\Settings", "SelectConfiguratorResponseURL", ref m_configuratorResponseUrl);
      }
      // Missing keys are not treated as an error, so the caller goes on with whatever values the
      // fields hold.
      return true;
    }

    //
    //	execute configurator
    //
    public Boolean executeWebConfigurator(string configuratorName, string command, string url, string title)
    {
      Process webConfigurator = null;
      CFakeDialog progressDlg = null;

      webConfigurator = new Process();
      progressDlg = new CFakeDialog();
      try
      {
        string CurrentDllPath = Path.GetDirectoryName(GetType().Assembly.Location);
        webConfigurator.StartInfo.UseShellExecute = false;
        webConfigurator.StartInfo.FileName = CurrentDllPath + "\\" + configuratorName;
        // Example: command "open", url "u" and title "t" give the arguments /open "u" "t"
        // Continue.
        webConfigurator.StartInfo.Arguments = "/" + command + " \"" + url + "\" \"" + title + "\" Continue";
        webConfigurator.EnableRaisingEvents = true;
        // The Exited handler is hooked before Start so the modal dialog below can learn when the
        // process ends.
        webConfigurator.Exited += new EventHandler(progressDlg.configuratorExited);
        webConfigurator.Start();
      }
      catch (Exception e)
      {
        MessageBox.Show("Process exception:\n" + e.Message, "CaltaLio Revit Plugin", MessageBoxButtons.OK);
        webConfigurator.Dispose();
        return false;
      }

      // create fake dialog to terminate external configurator when done or cancelled
      progressDlg.init(webConfigurator, configuratorName, title);
      // Blocks until the dialog closes, which keeps the user in this call while the external
      // configurator runs.
      progressDlg.ShowDialog();

      int exitCode = webConfigurator.ExitCode;
      webConfigurator.Dispose();
      // Exit code 0 returns false and any other code returns true, so callers read true as "go on
      // to fetch the results".
      if (exitCode == 0)
      {
        return false;
      }
      return true;
    }

    //
    //	download properties from magi web, unzip configuration and save properties to temp file
    //
    public Boolean getResultsFromConfigurator()
    {
      // Example: response URL "…/GetSessionProductXml/" with session ID "A1B2…" gives
      // "…/GetSessionProductXml/?sessionID=A1B2…".
      string			downloadUrl = m_configuratorResponseUrl + "?sessionID=" + m_sessionID;
      string			tempFile = null;
      string			warning, error;

      tempFile = StaticUtils.getTempFileName();

      // download xml file
      try
      {
        using (var webClient = new WebClient())
          webClient.DownloadFile(downloadUrl, tempFile);
      }
      catch (System.Net.WebException e)
      {
        // A 400 reply is found by looking for its text in the exception message. It is reported as
        // a missing file; every other WebException is shown as a connection error.
        if (e.Message.Contains("(400) Bad Request"))
          System.Windows.Forms.MessageBox.Show("Requested file not found from server", "CaltaLio Revit Plugin", System.Windows.Forms.MessageBoxButtons.OK);
        else
          System.Windows.Forms.MessageBox.Show("Connection error:\n" + e.Message, "CaltaLio Revit Plugin", System.Windows.Forms.MessageBoxButtons.OK);
        return false;
      }
      catch (Exception Ex)
      {
        System.Windows.Forms.MessageBox.Show("File download failed:\n" + Ex.Message, "CaltaLio Revit Plugin", System.Windows.Forms.MessageBoxButtons.OK);
        return false;
      }

      // The test is made on the URL, not on the downloaded content. The default response URL has
      // no "XMLZIP", so it takes the plain branch; only a configured URL containing that text is
      // treated as a zip package.
      if (downloadUrl.Contains("XMLZIP"))
      {
        if (!UnzipFile(tempFile, "magicaddata.xml", m_resultXmlFilePath))
          return false;
        // The zip is deleted only after a successful extraction. On a failed extraction the temp
        // download is left on disk.
        StaticUtils.deleteDiskFile(tempFile);
      }
      else
      {
        // In the plain case the downloaded file itself becomes the result path, replacing the
        // temporary file made by initialize, and uninitialize later deletes whatever path this
        // field holds.
        StaticUtils.deleteDiskFile(m_resultXmlFilePath);
        m_resultXmlFilePath = tempFile;
      }

      //
      //	Check error or warning
      //
      using (var xmlFile = new CXmlParser())
      {
        // The same check runs on both branches, because both leave the result at
        // m_resultXmlFilePath.
        if (!xmlFile.openXmlForRead(m_resultXmlFilePath))
        {
          System.Windows.Forms.MessageBox.Show("Can't open XML document:\n" + xmlFile.errorDesc(), "CaltaLio Revit Plugin", System.Windows.Forms.MessageBoxButtons.OK);
          return false;
        }

        warning = string.Empty;
        error = string.Empty;

        // Both strings start empty, so a missing node counts as "no error" or "no warning".
        xmlFile.queryStringValue("//Error", ref error);

        if (error != string.Empty)
        {
          // Any non-empty Error fails the call. The "Could not import session" error fails without
          // a message box.
          if (!error.Contains("Could not import session"))
            MessageBox.Show(error, "CaltaLio Revit Plugin", MessageBoxButtons.OK);
          return false;
        }

        xmlFile.queryStringValue("//Warning", ref warning);

        if (warning != string.Empty)
        {
          // A warning lets the user choose: No fails the call, Yes goes on as if there were no
          // warning.
          if (MessageBox.Show(warning + "\n\nContinue?", "CaltaLio Revit Plugin", MessageBoxButtons.YesNo) == DialogResult.No)
            return false;
        }
      }
      return true;
    }

    //
    //	create xml file and stream for creating family XML file from rfa to family directory by Family Creator
    //
    public Boolean createXmlForFamilyCreator(ref Stream xmlStream,
                                                             ref double flow,
                                                             ref double coolingPower,
                                                             ref double heatingPower,
                                                             ref double coolingPressureDrop,
                                                             ref double heatingPressureDrop,
                                                             ref double coolingFlow,
                                                             ref double heatingFlow)
    {
      using (var xmlFile = new CXmlParser())
      {
        string value;
        // Reads the file left by getResultsFromConfigurator, so that call must have succeeded
        // first in this session.
        if (!xmlFile.openXmlForRead(m_resultXmlFilePath))
        {
          System.Windows.Forms.MessageBox.Show("Can't open XML document:\n" + xmlFile.errorDesc(), "CaltaLio Revit Plugin", System.Windows.Forms.MessageBoxButtons.OK);
          return false;
        }

        //
        // read parameter values
        //
        string productClass = null;
        string productID = null;

        // Class, ProductID and Qv of the selected variant are required. The && chain stops at the
        // first missing one and the whole call fails.
        if (!(xmlFile.queryStringValue("//family/Class", ref productClass) &&
              xmlFile.queryStringValue("//family/variant[@selected='1']/ProductID", ref productID) &&
              xmlFile.queryDoubleValue("//family/variant[@selected='1']/Qv", ref flow)))
        {
          System.Windows.Forms.MessageBox.Show("Product data missing from XML file", "CaltaLio Revit Plugin", System.Windows.Forms.MessageBoxButtons.OK);
          return false;
        }

        value = null;
        // These six values are optional: each ref argument is changed only when its node is found,
        // so the caller's values stay as defaults otherwise.
        if (xmlFile.queryStringValue("//family/variant[@selected='1']/CnPh", ref value))
        {
          coolingPower = StaticUtils.StringToDouble(value);
        }
        if (xmlFile.queryStringValue("//family/variant[@selected='1']/HnPh", ref value))
        {
          heatingPower = StaticUtils.StringToDouble(value);
        }
        if (xmlFile.queryStringValue("//family/variant[@selected='1']/CnDp", ref value))
        {
          coolingPressureDrop = StaticUtils.StringToDouble(value);
        }
        if (xmlFile.queryStringValue("//family/variant[@selected='1']/HnDp", ref value))
        {
          heatingPressureDrop = StaticUtils.StringToDouble(value);
        }
        if (xmlFile.queryStringValue("//family/variant[@selected='1']/CnQv", ref value))
        {
          coolingFlow = StaticUtils.StringToDouble(value);
        }
        if (xmlFile.queryStringValue("//family/variant[@selected='1']/HnQv", ref value))
        {
          heatingFlow = StaticUtils.StringToDouble(value);
        }
        // The same parser object now builds a new document. If creation fails the inserts are
        // skipped, but the stream is still saved below.
        if (xmlFile.createXmlFile("CreateFamily"))
        {
          xmlFile.insertStringValue("QPDClass/Name", productClass);
          xmlFile.insertStringValue("ProductID", productID);
          xmlFile.insertStringValue("QPD/Filename", m_qpdFilePath);
          xmlFile.insertStringValue("DDQ/Filename", m_ddqFilePath);
          xmlFile.insertStringValue("TemplateFolder", m_templatePath);
          xmlFile.insertStringValue("Application/Name", "CaltaLioRevit");
        }

        // Writes into the caller's stream, leaving its position at the end. createAndInstallFamily
        // rewinds it before reading.
        if (!xmlFile.saveXmlStream(xmlStream))
        {
          System.Windows.Forms.MessageBox.Show("Can't save XML stream:\n" + xmlFile.errorDesc(), "CaltaLio Revit Plugin", System.Windows.Forms.MessageBoxButtons.OK);
          return false;
        }
        return true;
      }
    }

    //
    //	create family from family creator XML stream, place it in the document and record statistics
    //
    public Boolean createAndInstallFamily(UIDocument uiDoc, Autodesk.Revit.ApplicationServices.Application app, Stream xmlStream)
    {
      XmlDocument familyXml = new XmlDocument();
      // Rewinds because the stream was just written by createXmlForFamilyCreator and is positioned
      // at its end.
      xmlStream.Position = 0;
      familyXml.Load(xmlStream);
      string productClass = familyXml.SelectSingleNode("//QPDClass/Name").InnerText;
      string productID = familyXml.SelectSingleNode("//ProductID").InnerText;

      // Example: TemplateFolder "<plugin>\FamilyTemplates" and class "X" give the template
      // "<plugin>\FamilyTemplates\X.rft".
      Document familyDoc = app.NewFamilyDocument(familyXml.SelectSingleNode("//TemplateFolder").InnerText + "\\" + productClass + ".rft");
      if (!installFamily(uiDoc, familyDoc, productID))
        return false;
      // Statistics are recorded only after the family was loaded and placed.
      m_pluginStats.addInsertStats(uiDoc, productClass, productID);
      return true;
    }

    //
    //	save family document as <temp>\<name>.rfa, load it into the project and place one instance
    //
    public static Boolean installFamily(UIDocument uiDoc, Document familyDoc, string familyName)
    {
      // The product ID becomes the file name and also the family name once the file is loaded into
      // the project.
      string familyPath = StaticUtils.getTempPath() + "\\" + familyName + ".rfa";
      Family family = null;

      familyDoc.SaveAs(familyPath);
      // The family document is closed without saving again, since the SaveAs above already wrote
      // it to disk.
      familyDoc.Close(false);
      using (Transaction transaction = new Transaction(uiDoc.Document, "Place " + familyName))
      {
        transaction.Start();
        // Loading, activating and placing all happen inside one transaction, because the project
        // document is changed.
        if (!uiDoc.Document.LoadFamily(familyPath, out family))
          return false;
        // Uses the first type of the loaded family. A family with several types places only that
        // one.
        FamilySymbol symbol = (FamilySymbol)uiDoc.Document.GetElement(family.GetFamilySymbolIds().First());
        // A family type has to be active before an instance of it can be placed.
        symbol.Activate();
        // The instance is placed at the model origin, with no level or host given.
        uiDoc.Document.Create.NewFamilyInstance(XYZ.Zero, symbol, Autodesk.Revit.DB.Structure.StructuralType.NonStructural);
        transaction.Commit();
      }
      // The temporary .rfa is deleted only on the success path, after the family is loaded into
      // the project.
      StaticUtils.deleteDiskFile(familyPath);
      return true;
    }

    public string sessionID()
    {
      return m_sessionID;
    }
    public string productCategory()
    {
      return m_productCategory;
    }
    //
    //	Check current Revit view and display error if invalid
    //
    public Boolean checkValidView(UIDocument uiDoc)
    {
      // Family documents are refused, and so are elevation and section views. Every other view
      // type is accepted.
      if (uiDoc.Document.IsFamilyDocument)
      {
        MessageBox.Show("Command not allowed in family document", "CaltaLio Revit Plugin", MessageBoxButtons.OK);
        return false;
      }
      else if (uiDoc.ActiveView.ViewType == ViewType.Elevation || uiDoc.ActiveView.ViewType == ViewType.Section)
      {
        MessageBox.Show("This type of component cannot be placed in elevation or section view", "CaltaLio Revit Plugin", MessageBoxButtons.OK);
        return false;
      }
      return true;
    }
    //
    //	extract file from zip file
    //
    public Boolean UnzipFile(string zipFileName, string fileNameToExtract, string fileNameToSave)
    {
      Package package = null;
      System.Collections.Generic.IEnumerator<PackagePart> parts = null;
      PackagePart part = null;
      Boolean foundProduct = false;

      // The output file is opened before the try, and the finally block closes it whether
      // extraction succeeds or fails.
      FileStream outfile = System.IO.File.OpenWrite(fileNameToSave);
      package = null;
      try
      {
        package = Package.Open(zipFileName, FileMode.Open, FileAccess.Read);
        using (parts = package.GetParts().GetEnumerator())
        {
          while (parts.MoveNext())
          {
            part = parts.Current;
            // Matches by substring of the part URI, so every part whose name contains the text is
            // appended to the same output file.
            if (part.Uri.ToString().Contains(fileNameToExtract))
            {
              foundProduct = true;
              var instream = part.GetStream();
              instream.CopyTo(outfile);
            }
          }
        }
      }
      catch (Exception)
      {
        System.Windows.Forms.MessageBox.Show("Could not extract zip file", "CaltaLio Revit Plugin", System.Windows.Forms.MessageBoxButtons.OK);
        return false;
      }
      finally
      {
        // Disposing the package releases the zip file so the caller can delete it afterwards.
        if (package != null)
          ((IDisposable)package).Dispose();
        outfile.Close();
      }
      // A readable package with no matching part is an error of its own, separate from a failure
      // to open or read it.
      if (!foundProduct)
      {
        System.Windows.Forms.MessageBox.Show("Product data not found from zip file", "CaltaLio Revit Plugin", System.Windows.Forms.MessageBoxButtons.OK);
        return false;
      }
      return true;
    }
    //
    //	properties
    //
    public string configuratorResponseUrl
    {
      get
      {
        return m_configuratorResponseUrl;
      }
    }
    public string configuratorUrl
    {
      get
      {
        return m_configuratorUrl;
      }
    }
    public string currentCommand
    {
      set
      {
        m_currentCommand = value;
      }
      get
      {
        return m_currentCommand;
      }
    }


    #region IDisposable Support
    protected virtual void Dispose(bool disposing)
    {
      if (disposing)
      {
        // Disposal runs uninitialize, so the temp files are deleted and the statistics database is
        // closed even if the caller never calls uninitialize itself.
        this.uninitialize();
      }
    }

    public void Dispose()
    {
      Dispose(true);
      // No finalizer is declared, so cleanup happens only through an explicit Dispose or
      // uninitialize.
      System.GC.SuppressFinalize(this);
    }
    #endregion

  }
}
