/*
 * Bundles the source of the product searcher's user database, either an in-memory stream or a file
 * path, with a part class and a model version limit, and applies them all to a searcher. Each
 * constructor fills one source and blanks the other.
 */
using System.IO;

using MagiQpdSrv;
// Using declaratrions --------------------------------------------------------

namespace QProductProperties
{
  public class ProductPropertiesConf
  {
    // Constructor --------------------------------------------------------------
    public ProductPropertiesConf(MemoryStream stream, partClassId pcId, short qmdMaxVer)
    {
      dbStream = stream;
      this.pcId = pcId;
      this.qmdMaxVer = qmdMaxVer;
      dbFullPath = string.Empty;
    }

    //--------------------------------------------------------------------------
    public ProductPropertiesConf(string dbPath, partClassId pcId, short qmdMaxVer)
    {
      dbFullPath = dbPath;
      this.pcId = pcId;
      this.qmdMaxVer = qmdMaxVer;
      dbStream = null;
    }

    // Methods ------------------------------------------------------------------
    public bool applyTo(CProductSearch ps)
    {
      if (ps == null)
        throw new System.ArgumentNullException("ps");
      ps.setDataSource(dataSourceIds.DS_DOWNLOAD);
      ps.setPc(pcId);
      ps.setQmodelMaxVersionId(qmdMaxVer);
      // A set path wins; without one the stream is required, otherwise InvalidOperationException
      // is thrown.
      if (string.IsNullOrEmpty(dbFullPath))
      {
        if (dbStream == null)
          throw new System.InvalidOperationException("User db not set properly");
        // A property cannot be passed by ref, so a local is used; a stream the searcher assigns
        // back is not stored in dbStream.
        MemoryStream stream = dbStream;
        return ps.setUserDb(ref stream);
      }
      else
        return ps.setUserDb(dbFullPath);
    }

    // Data ---------------------------------------------------------------------
    public MemoryStream dbStream { get; private set; }
    public string dbFullPath { get; private set; }
    public partClassId pcId { get; private set; }
    public short qmdMaxVer { get; private set; }
  }
}
