using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;

namespace BrowserControlLib.WPF.ViewModels
{
  public class ProductDataInputValueVM : CBaseViewModel
  {
    #region private members
    private string m_dataValue;
    private string m_unitLabel;
    private bool m_editable;
    private bool m_locked;
    #endregion
    #region public properties
    public string DataValue
    {
      get
      {
        return m_dataValue;
      }
      set
      {
        // When both values parse under the current culture and differ by at most 1e-6, the old
        // string is kept and nothing is raised. For example, "2.50" over "2.5" keeps "2.5". A
        // non-numeric value is always stored.
        float oldNumber = -1;
        float newNumber = -1;
        if (float.TryParse(m_dataValue, out oldNumber)
          && float.TryParse(value, out newNumber) && Math.Abs(oldNumber - newNumber) <= 1e-6)
        { return; }
        m_dataValue = value;
        OnPropertyChanged("DataValue");
      }
    }
    public bool IsEditable
    {
      get
      {
        return m_editable;
      }
      set
      {
        m_editable = value;
        OnPropertyChanged("IsEditable");
      }
    }
    public bool IsLocked
    {
      get
      {
        return m_locked;
      }
      set
      {
        m_locked = value;
        OnPropertyChanged("IsLocked");
      }
    }
    public string UnitLabel
    {
      get
      {
        return m_unitLabel;
      }
      set
      {
        m_unitLabel = value;
        OnPropertyChanged("UnitLabel");
      }
    }
    #endregion
  }
  public class ProductDataInputVM : CBaseViewModel
  {
    #region private members
    private string m_templateName;
    private bool m_adjustable;
    private bool m_soundData;
    /// <summary>
    /// This flag is true only inside setData, so programmatic updates do not raise
    /// InputValueChanged.
    /// </summary>
    private bool m_selfChange = false;
    #endregion
    #region public properties

    /// <summary>
    /// Event is fired if a data value of any process was changed.
    /// </summary>
    public event EventHandler InputValueChanged;

    public string TemplateName
    {
      get
      {
        return m_templateName;
      }
      set
      {
        m_templateName = value;
        OnPropertyChanged("TemplateName");
      }
    }
    public Dictionary<int, ProductDataInputValueVM> adjustments { get; private set; }
    public Dictionary<int, ProductDataInputValueVM> flows { get; private set; }
    /// <summary>
    /// Only flows are counted, because initProcess always adds a flow entry for every process.
    /// </summary>
    public bool isEmpty { get { return flows.Count == 0; } }
    public Dictionary<int, ProductDataInputValueVM> pressureDrops { get; private set; }
    public Dictionary<int, ProductDataInputValueVM> soundPowers { get; private set; }
    public Dictionary<int, ProductDataInputValueVM> velocities { get; private set; }
    #endregion
    #region public members
    public ProductDataInputVM()
    {
      flows = new Dictionary<int, ProductDataInputValueVM>();
      pressureDrops = new Dictionary<int, ProductDataInputValueVM>();
      velocities = new Dictionary<int, ProductDataInputValueVM>();
      adjustments = new Dictionary<int, ProductDataInputValueVM>();
      soundPowers = new Dictionary<int, ProductDataInputValueVM>();
      hasAdjustments = false;
    }

    public bool hasAdjustments
    {
      get
      {
        return m_adjustable;
      }
      set
      {
        m_adjustable = value;
        OnPropertyChanged("hasAdjustments");
      }
    }

    public bool hasSoundData
    {
      get
      {
        return m_soundData;
      }
      set
      {
        m_soundData = value;
        OnPropertyChanged("hasSoundData");
      }
    }

    /// <summary>
    /// Inits input data dictionaries for the specified process
    /// </summary>
    /// <param name="process">process</param>
    /// <param name="flow">flow entry</param>
    /// <param name="pressure">pressure entry</param>
    /// <param name="velocity">velocity entry</param>
    /// <param name="sound">sound entry</param>
    public void initProcess(int process, ProductDataInputValueVM flow, string alternativeFlowUnit, ProductDataInputValueVM pressure, ProductDataInputValueVM velocity, ProductDataInputValueVM sound)
    {
      // A flow entry set before for this process is no longer watched.
      if (flows.ContainsKey(process))
        flows[process].PropertyChanged -= new PropertyChangedEventHandler(ProductDataInputVM_PropertyChanged);
      flows[process] = flow;
      // Only flow entries are watched. Edits to pressure, velocity, adjustment or sound values do
      // not raise InputValueChanged.
      flows[process].PropertyChanged += new PropertyChangedEventHandler(ProductDataInputVM_PropertyChanged);
      pressureDrops[process] = pressure;
      velocities[process] = velocity;
      soundPowers[process] = sound;
      // The adjustment entry is always created here empty and unlocked, and initialising the
      // process again replaces it.
      adjustments[process] = new ProductDataInputValueVM() ;
    }
    /// <summary>
    /// Checks wether a certain process has an adjustment value
    /// </summary>
    /// <param name="process">process</param>
    /// <returns>true if process is locked</returns>
    public bool isAdjustmentLocked(int process)
    {
      // While hasAdjustments is false, this returns false whatever the entries hold.
      return hasAdjustments && adjustments.ContainsKey(process) && adjustments[process].IsLocked;
    }
    /// <summary>
    /// retrieves the currently entered adjustment value
    /// </summary>
    /// <param name="process">process</param>
    /// <param name="adjustment">adjustment value returned upon correct process specification</param>
    /// <returns>false if adjustment values are not supported by the dataset or the specified process does not have
    /// an adjustment value</returns>
    public bool getAdjustment(int process, out float adjustment)
    {
      adjustment = 0.0f;
      float tmp;
      // The adjustment is parsed with the current culture only, with no invariant fallback as in
      // getFlow.
      if (hasAdjustments && adjustments.ContainsKey(process) && float.TryParse(adjustments[process].DataValue, out tmp))
      {
        adjustment = tmp;
        return true;
      }
      return false;
    }
    /// <summary>
    /// retrieves the flow for a specific process
    /// </summary>
    /// <param name="process">process</param>
    /// <param name="flow">flow value returned upon success</param>
    /// <returns>false if process does not have a flow value</returns>
    public bool getFlow(int process, out float flow)
    {
      flow = 0.0f;
      if (flows.ContainsKey(process))
      {
        var text = flows[process].DataValue;
        float flowValue;
        // The current culture is tried first, then the invariant culture. Under a comma-decimal
        // culture "1,5" gives 1.5 directly, while "1.5" fails there and then gives 1.5
        // invariantly.
        if (float.TryParse(text, NumberStyles.Float, CultureInfo.CurrentCulture, out flowValue)
          || float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out flowValue))
        {
          flow = flowValue;
          return true;
        }
      }
      return false;
    }
    /// <summary>
    /// updates the data for the specified process
    /// </summary>
    /// <param name="process">process</param>
    /// <param name="flow">new flow value</param>
    /// <param name="pressureDrop">new pressure drop value</param>
    /// <param name="velocity">new velocity value</param>
    /// <param name="adjustment">new adjustment value</param>
    /// <param name="sound">new sound value</param>
    /// <returns>true if supplied process is valid</returns>
    /// <remarks>sets self change to prevent event circles</remarks>
    public bool setData(int process, string flow, string pressureDrop, string velocity, string adjustment, string sound)
    {
      // Only processes set up by initProcess are accepted. That call fills all five dictionaries,
      // so the lookups below find their keys.
      if (!flows.ContainsKey(process))
      {
        return false;
      }
      m_selfChange = true;
      flows[process].DataValue = flow;
      pressureDrops[process].DataValue = pressureDrop;
      velocities[process].DataValue = velocity;
      adjustments[process].DataValue = adjustment;
      soundPowers[process].DataValue = sound;
      m_selfChange = false;
      return true;
    }
    #endregion
    /// <summary>
    /// Listens to internal data value changes and sends an event if the data value has changed
    /// </summary>
    /// <param name="sender">sender</param>
    /// <param name="e">event args</param>
    private void ProductDataInputVM_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      if (m_selfChange) {return;}
      // Changes to other properties, such as IsLocked or UnitLabel, are not forwarded.
      if(!string.Equals(e.PropertyName, "DataValue")){return;}
      if (InputValueChanged != null)
      {
        InputValueChanged.Invoke(this, EventArgs.Empty);
      }
    }
  }
}
