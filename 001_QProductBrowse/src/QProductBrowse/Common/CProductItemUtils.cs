/*
 * Sorts product search items into flow, pump, radiator, AHU and pipe-component kinds, and builds
 * the matching calculator for an item. The get…ProductOf methods fill a caller's calculator
 * reference only when it is null: they load product data through the singleton
 * CProductSearchManager's searcher, then apply the active presentation units. For families and
 * subfamilies, the flow and pump checks fall back to the first size node, and defaultProcessIdOf
 * chains the kind checks to choose a starting process. getDatabaseItemOf walks owner links using
 * the searcher registered for the current thread, while productId and previewFileName read fields
 * from the item's semicolon-separated id.
 */
using System;
using System.Collections;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading;
using QProductBrowse.QProductBrowserForm;
using QProductBrowse.QProductBrowserForm.QProductBrowseThreading;
using MagiQpdSrv;

namespace QProductBrowse.Common
{
  internal class CProductItemUtils
      : IComparer
  {
    /// <summary>
    /// An existing calculator is left untouched. A null reference is replaced by a new calculator,
    /// which is filled from the database only for size or family items flagged as flow products.
    /// The sound label and units are applied in every null case, so a null or non-flow item still
    /// yields an empty calculator with presentation units set.
    /// </summary>
    public static void getFlowProductOf(CProductSearchItem psi,
                                        ref CFlowProductCalculator fpc)
    {
      if(fpc == null)
      {
        fpc = new CFlowProductCalculator();
        if(psi != null && (psi.isProductSize() || psi.isProductFamily())
                       && psi.isFlowProductItem())
        {
            CProductSearchManager.instance.productSearcher.getAsFlowProduct(
                ref psi
                ,ref fpc);
      }
      fpc.setSoundValueLabel("Lp10A");//Cannot be set from db (L'p10A)
        CProcessPresentation.applyActivePresentationUnits(fpc);
      }
    }

    /// <summary>
    /// Follows getFlowProductOf for radiator items, except that no sound label is set;
    /// getAhuProductOf and getPumpProductOf below repeat the same shape for their kinds.
    /// </summary>
    public static void getRadiatorProductOf(CProductSearchItem psi,
                                            ref CRadiatorCalculator rpc)
    {
      if(rpc == null)
      {
        rpc = new CRadiatorCalculator();
        if(psi != null && (psi.isProductSize() || psi.isProductFamily()) && psi.isRadiatorItem())
        {
            CProductSearchManager.instance.productSearcher.getAsRadiatorProduct(
                ref psi
                ,ref rpc);
        }
        CProcessPresentation.applyActivePresentationUnits(rpc);
      }
    }

    public static void getAhuProductOf(CProductSearchItem psi,
                                       ref CAHUCalculator apc)
    {
      if(apc == null)
      {
        apc = new CAHUCalculator();
        if(psi != null && (psi.isProductSize() || psi.isProductFamily())
                       && psi.isAHUItem())
        {
            CProductSearchManager.instance.productSearcher.getAsAHUProduct(
                ref psi
                , ref apc);
        }
        CProcessPresentation.applyActivePresentationUnits(apc);
      }
    }

    public static void getPumpProductOf(CProductSearchItem psi,
                                        ref CPumpCalculator ppc)
    {
      if(ppc == null)
      {
        ppc = new CPumpCalculator();
        if(psi != null && (psi.isProductSize() || psi.isProductFamily()) && psi.isPumpItem())
        {
            CProductSearchManager.instance.productSearcher.getAsPumpProduct(
                ref psi
                , ref ppc);
        }
        CProcessPresentation.applyActivePresentationUnits(ppc);
      }
    }

    /// <summary>
    /// A family or subfamily without the flag counts as a flow product when its first size node has
    /// it. Only that size is inspected, because the loop breaks after one element. If the size
    /// lookup fails or returns no sizes, the result stays false.
    /// </summary>
    public static bool isFlowProductItem(CProductSearchItem psi)
    {
      bool ret = psi.isFlowProductItem();
      if(!ret && (psi.isProductFamily() || psi.isProductSubFamily()))
      {
        CProductSearchItem[] sizes = new CProductSearchItem[0];
        if(CProductSearchManager.instance.productSearcher.getSizeNodesOf(ref psi, ref sizes))
        {
          foreach(CProductSearchItem szItem in sizes)
          {
            ret = szItem.isFlowProductItem();
            break;
          }
        }
      }
      return ret;
    }

    /// <summary>
    /// True for the six branch-pipe part classes listed, whatever the item's other flags.
    /// </summary>
    public static bool isPipeComponentProductItem(CProductSearchItem psi)
    {
      if(psi.pcId() == partClassId.PC_BRANCH_PIPE_ELBOW
          || psi.pcId() == partClassId.PC_BRANCH_PIPE_QUALITY
          || psi.pcId() == partClassId.PC_BRANCH_PIPE_SEWING
          || psi.pcId() == partClassId.PC_BRANCH_PIPE_SPIRAL
          || psi.pcId() == partClassId.PC_BRANCH_PIPE_TEE
          || psi.pcId() == partClassId.PC_BRANCH_PIPE_UNDEFINED)
        return true;

      return false;
    }
    /// <summary>
    /// Uses the same first-size fallback as isFlowProductItem, but tests the pump flag.
    /// </summary>
    public static bool isPumpProductItem(CProductSearchItem psi)
    {
      bool ret = psi.isPumpItem();
      if(!ret && (psi.isProductFamily() || psi.isProductSubFamily()))
      {
        CProductSearchItem[] sizes = new CProductSearchItem[0];
        if(CProductSearchManager.instance.productSearcher.getSizeNodesOf(ref psi, ref sizes))
        {
          foreach(CProductSearchItem szItem in sizes)
          {
            ret = szItem.isPumpItem();
            break;
          }
        }
      }
      return ret;
    }

    /// <summary>
    /// The radiator and AHU checks read only the item's own flag, so a family lacking the flag is
    /// not classified through its sizes.
    /// </summary>
    public static bool isRadiatorProductItem(CProductSearchItem psi)
    {
      return psi.isRadiatorItem();
    }

    public static bool isAHUProductItem(CProductSearchItem psi)
    {
      return psi.isAHUItem();
    }

    /// <summary>
    /// The checks run in a fixed order, so an item matching several kinds takes the first. Flow
    /// reads the default process from a freshly built calculator, radiator and pump give
    /// PROCESS_AVERAGE, and AHU comes last. An item of no listed kind gets default(processId).
    /// </summary>
    public static processId defaultProcessIdOf(CProductSearchItem psi)
    {
      processId ret = default(processId);
      if(isFlowProductItem(psi))
      {
        CFlowProductCalculator fpc = null;
        CProductItemUtils.getFlowProductOf(psi, ref fpc);
        if(fpc != null)
        {
          ret = fpc.getDefaultProcessId();
        }
      }
      else if(isRadiatorProductItem(psi))
      {
        ret = processId.PROCESS_AVERAGE;
      }
      else if(isPumpProductItem(psi))
      {
        ret = processId.PROCESS_AVERAGE;
      }
      else if (isAHUProductItem(psi))
      {
          ret = processId.AHU_AT_AIR_PROCESS_CALCULATION;
      }

      return ret;
    }

    /// <summary>
    /// Membership test against a fixed list of part classes; any class not listed returns false.
    /// </summary>
    public static bool isCategorizablePartClass(partClassId pcId)
    {
        if (pcId == partClassId.PC_JET_TERMINAL
            || pcId == partClassId.PC_JET_TERMINAL_ACC
            || pcId == partClassId.PC_JET_FAN
            || pcId == partClassId.PC_JET_PLC
            || pcId == partClassId.PC_JET_ACC
            || pcId == partClassId.PC_JET_X
            || pcId == partClassId.PC_EOLUS_FAN
            || pcId == partClassId.PC_EOLUS_PROPELLER_FAN
            || pcId == partClassId.PC_EOLUS_PLC
            || pcId == partClassId.PC_EOLUS_ACC
            || pcId == partClassId.PC_EOLUS_X
            || pcId == partClassId.PC_EDA
            || pcId == partClassId.PC_EDR
            || pcId == partClassId.PC_EDE
            || pcId == partClassId.PC_EDB
            || pcId == partClassId.PC_EDGE
            || pcId == partClassId.PC_EDM
            || pcId == partClassId.PC_AXA
            || pcId == partClassId.PC_EDS
            || pcId == partClassId.PC_POGE
            || pcId == partClassId.PC_ASM
            || pcId == partClassId.PC_ASMMV
            || pcId == partClassId.PC_ASB
            || pcId == partClassId.PC_FLB
            || pcId == partClassId.PC_SSR
            || pcId == partClassId.PC_FSR
            || pcId == partClassId.PC_AXB
            || pcId == partClassId.PC_RDV_VZ
            || pcId == partClassId.PC_DPC
            || pcId == partClassId.PC_DHC
            || pcId == partClassId.PC_DIFUSOR_RDK
            || pcId == partClassId.PC_CONE_BACK_DRAFT_VALVE_WH
            || pcId == partClassId.PC_CONE_BACK_DRAFT_VALVE_LH
            || pcId == partClassId.PC_UMG
            || pcId == partClassId.PC_TVOD
            || pcId == partClassId.PC_REGISTER
            || pcId == partClassId.PC_BACK_DRAFT_VALVE_M
            || pcId == partClassId.PC_AIR_VALVE_REGULATOR
            || pcId == partClassId.PC_AIR_VALVE_ELASTIC_REGULATOR
            || pcId == partClassId.PC_AIR_VALVE_BUTTERFLY
            || pcId == partClassId.PC_BACK_DRAFT_VALVE
            || pcId == partClassId.PC_BACK_DRAFT_VALVE_2
            || pcId == partClassId.PC_CROSSPIECE_COVER_GRILL
            || pcId == partClassId.PC_ALUMINIUM_MANHOLE
            || pcId == partClassId.PC_FIRE_DAMPER_F90
            || pcId == partClassId.PC_FIRE_DAMPER_F120
            || pcId == partClassId.PC_CEILING_SWITCH_MEMBRANE
            || pcId == partClassId.PC_CEILING_SWITCH_RZB_20_230V
            || pcId == partClassId.PC_CEILING_SWITCH_RZB_20_400V
            || pcId == partClassId.PC_REGULATING_UNITS)
            return true;

        return false;
    }

    /// <summary>
    /// Climbs from psi through successive owner nodes until one reports isDatabase, and returns
    /// that node in dbItem. Returns false, with dbItem null, when the current thread has no
    /// registered searcher, when an owner lookup fails, or when a node has no owner. Reassigning
    /// psi changes only the local copy, so the caller's reference is unchanged.
    /// </summary>
    public static bool getDatabaseItemOf( CProductSearchItem psi
                                        , out CProductSearchItem dbItem)
    {
      dbItem = null;
      CProductSearchItem parent = null;
      CProductSearchItem[] siblings = new CProductSearchItem[0];
      var psearcher = CThreadManager.instance
                      .productSearcherByThread(Thread.CurrentThread);
      if (psearcher == null) return false;
      while(psearcher.getOwnerAndSiblingNodesOf(ref psi, ref parent, ref siblings))
      {
        if(parent == null) return false;
        if(parent.isDatabase())
        {
          dbItem = parent;
          return true;
        }
        psi = parent;
        // parent is passed by ref, so it is cleared here rather than carrying the previous owner
        // into the next lookup.
        parent = null;
      }
      return false;
    }

    /// <summary>
    /// For size items, the fourth id field acts as a switch: the sixth field is returned when it
    /// parses below 3, the fifth otherwise. Families and subfamilies return the fifth field. For
    /// example, fields a;b;c;2;x;y give y for a size, and a;b;c;7;x;y give x. Other node kinds, an
    /// unparsable switch, or too few fields give an empty string.
    /// </summary>
    public static string productId(CProductSearchItem psi)
    {
      if(psi.isProductFamily() || psi.isProductSubFamily() || psi.isProductSize())
      {
          string[] parts = psi.id.Split(';');
          try
          {
              if (psi.isProductSize())
                  {
                    int isArchivedParam;
                    if (!Int32.TryParse(parts[3], out isArchivedParam))
                        return ""; // just for sure, previous behaviour

                    if (isArchivedParam < 3)
                        return parts[5];
                    else
                        return parts[4];
                  }
              else
                  return parts[4];
                  
          }
          catch (IndexOutOfRangeException)
          {
              return "";
          }
      }
      else
        return "";
    }

    /// <summary>
    /// An empty product id yields the bare name ".png".
    /// </summary>
    public static string previewFileName(CProductSearchItem psi)
    {
        string name = RemoveIllegalFileNameChars(productId(psi)) + ".png";

        return name;
    }

    #region IComparer Members
    /// <summary>
    /// Orders items by their code values; anything other than two CProductSearchItem instances,
    /// null included, throws ArgumentException.
    /// </summary>
    public int Compare(object x, object y)
    {
      if(!(x is CProductSearchItem) || !(y is CProductSearchItem))
        throw new ArgumentException("Both arguments must be type of \"CProductSearchItem\"");

      CProductSearchItem psX = x as CProductSearchItem;
      CProductSearchItem psY = y as CProductSearchItem;
      return psX.code.CompareTo(psY.code);
    }
    #endregion

    private static string RemoveIllegalFileNameChars(string fileName)
    {
        // Every invalid file-name and path character is escaped into one character class and
        // removed.
        var regExp = string.Format("[{0}]", Regex.Escape(new string(Path.GetInvalidFileNameChars()) + new string(Path.GetInvalidPathChars())));   
        Regex r = new Regex(regExp);
        // Example: "A/B" becomes "AB", since '/' is in the invalid file-name set.
        string legalFileName = r.Replace(fileName, string.Empty);
        return legalFileName;
    }
  }
}
