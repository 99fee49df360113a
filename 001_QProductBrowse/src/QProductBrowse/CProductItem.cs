using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text.RegularExpressions;

using MagiQpdSrv;
using QProductBrowse.Common;
using QProductBrowse.Interfaces;

namespace QProductBrowse
{
  // Product Info -------------------------------------------------------------
  class CProductItem : IProductItem
  {
    protected CProductItem()
    {// processInfo must be init - until setParent() is called
      m_processInfo = new CProductProcessInfo(this, CProcessInfo.empty);
    }
    //---------------------------------------------------------
    public CProductItem(CProductSearchItem pProductSearchItem) : this()
    {
      m_Psi = pProductSearchItem;
    }

    public CProductSearchItem productItem 
    { 
      get
      {
        return m_Psi;
      }
      set
      {
        m_Psi = value;
      }
    }
   
    public IProductItem owner
    {
      get;
      set;
    }

    public CProductProcessInfo processInfo
    {
      get
      {
        return m_processInfo;
      }
    }
    //---------------------------------------------------------
    public void copyFrom(IProductItem pi)
    {
      m_Psi = pi.productItem;
      m_processInfo.copyProcessFrom(pi.processInfo);
    }

    //---------------------------------------------------------
    private CProductSearchItem m_Psi;
    private CProductProcessInfo m_processInfo;
  }

//----------------------------------------------------------------------------
  class CSizeItem : CProductItem, IComparable
  {
    /// <summary>
    /// The implicit base constructor gives every size item an empty process info and no product.
    /// </summary>
    public CSizeItem(string pName)
    {
      Name = pName;
      Items = new List<CSizeItem>();
    }

    public bool IsSelected
    {
      get { return m_isSelected; }
      set { m_isSelected = value; }
    }

    public bool IsExpanded
    {
      get { return m_isExpanded; }
      set { m_isExpanded = value; }
    }

    public string Name { get; set; }

    /// <summary>
    /// Parent is set by Minimize, so the full name is complete only after that. Example: A, then
    /// 200, then 160 gives "A-200-160".
    /// </summary>
    public string FullName
    {
      get
      {
        if (Parent != null)
          return Parent.FullName + SEPARATOR + Name;
        return Name;
      }
    }

    public List<CSizeItem> Items { get; set; }
    
    public CSizeItem Parent { get; set; }
    
    public CProductSearchItem Product
    {
      get { return productItem; }
      set { productItem = value; }
    }
    //----------------------------
    public int CompareTo(object obj)
    {
      // Rules are tried in order, and the first rule both names satisfy decides. Result: this
      // minus the other (its sign for plain numbers), so ascending. Example: "DN20" against
      // "DN15" gives 5.
      if (!(obj is CSizeItem))
        return -1;
      CSizeItem si = obj as CSizeItem;
      // 1) If all names are number, compare unsing doubles
      string nm1 = si.Name.Trim();
      string nm2 = this.Name.Trim();
      double d1, d2;
      bool dbParsed1 = double.TryParse(nm1, out d1);
      bool dbParsed2 = double.TryParse(nm2, out d2);
      if (dbParsed1 && dbParsed2)
        return d2.CompareTo(d1);
      // 2) DNXXXX 
      string pat = @"(DN\d+)";
      Match m1 = Regex.Match(nm1, pat);
      Match m2 = Regex.Match(nm2, pat);
      if (m1.Success && m2.Success)
      {
        dbParsed1 = double.TryParse(m1.Value.Substring(2), out d1);
        dbParsed2 = double.TryParse(m2.Value.Substring(2), out d2);
        if (dbParsed1 && dbParsed2)
          return (int)(d2 - d1);
      }
      // 3) Words with separators and a int (and only a separator afterwards) QCAA A200 Aa8a
      pat = @"(\w{0}\W\d+\W*)";
      m1 = Regex.Match(nm1, pat);
      m2 = Regex.Match(nm2, pat);
      if (m1.Success && m2.Success)
      {// QCAA-A200/160-756 like - just remove non chars && compare
        string filt1 = Regex.Replace(m1.Value, @"\W", string.Empty);
        string filt2 = Regex.Replace(m2.Value, @"\W", string.Empty);
        dbParsed1 = double.TryParse(filt1, out d1);
        dbParsed2 = double.TryParse(filt2, out d2);
        if (dbParsed1 && dbParsed2) {
          if (d2 == d1) System.Diagnostics.Debug.WriteLine("Reconsider");
          else  return (int)(d2 - d1);
        }
      }
      // 4) Words with a number at the end QRand A AA 2882
      pat = @"(\w+\d+$)";
      m1 = Regex.Match(nm1, pat);
      m2 = Regex.Match(nm2, pat);
      if (m1.Success && m2.Success)
      {// QCAA-A200/160-756 like - just remove non chars && compare
        m1 = Regex.Match(nm1, @"\d+$");
        m2 = Regex.Match(nm2, @"\d+$");
        dbParsed1 = double.TryParse(m1.Value, out d1);
        dbParsed2 = double.TryParse(m2.Value, out d2);
        if (dbParsed1 && dbParsed2) {
          if (d2 == d1) System.Diagnostics.Debug.WriteLine("Reconsider");
          else  return (int)(d2 - d1);
        }
      }
      // Back to basic and sort the strings
      return this.Name.CompareTo(si.Name);
    }

    // Similar to min() but not fixed, because it won't
    // eliminate objects that have child in common
    public void Minimize()
    {
      // A single child is merged into this node, and the process repeats until there are zero or
      // several children. Example: A with only 200, which has only 160, becomes "A-200-160".
      if (Items.Count == 1)
      {
        CSizeItem onlyChild = Items.ElementAt(0);
        Name = Name + SEPARATOR + onlyChild.Name;
        Items.Clear();
        Items.AddRange(onlyChild.Items);
        Minimize();
      }
      else
      {
        foreach (CSizeItem ch in Items)
        {
          // Parent links are set only here; FullName depends on them.
          ch.Parent = this;
          ch.Minimize();
        }
      }
    }

    public void SetRootItems(List<CProductSearchItem> pItems, IProductItem pOwner)
    {
      bool found = false;
      foreach (CProductSearchItem item in pItems)
      {
        // The item is matched against FullName, so Minimize must have run first. If several items
        // match, the last one wins.
        if (item.code == FullName)
        {
          Product = item;
          owner = pOwner;
          found = true;
        }
      }
      // Removal happens after the loop, because changing a List during foreach throws. Removing it
      // stops descendants from matching it again.
      if (found)
        pItems.Remove(Product);
      foreach (CSizeItem item in Items)
      {
        item.SetRootItems(pItems, pOwner);
      }
    }

    /// <summary>
    /// This is shared by FullName and Minimize; changing it changes every full name built
    /// afterwards.
    /// </summary>
    public static string SEPARATOR = "-";
    private bool m_isSelected = false;
    private bool m_isExpanded = false;
  }
}
