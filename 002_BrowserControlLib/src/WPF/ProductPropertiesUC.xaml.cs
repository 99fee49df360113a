using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using BrowserControlLib.WPF.ViewModels;

namespace BrowserControlLib.WPF
{
  /// <summary>
  /// Interaction logic for ProductPropertiesUC.xaml
  /// </summary>
  public partial class ProductPropertiesUC : UserControl
  {
    /// <summary>
    /// The processes property, which associates each tab with a product process
    /// </summary>
    public static readonly DependencyProperty ProcessesProperty = DependencyProperty.Register("Processes", typeof(IEnumerable), typeof(ProductPropertiesUC), new UIPropertyMetadata(null, ProcessesChanged));
    public static readonly DependencyProperty PropertiesSourceProperty = DependencyProperty.Register("PropertiesSource", typeof(object), typeof(ProductPropertiesUC), new UIPropertyMetadata(null, PropertiesSourceChanged));
    public static readonly DependencyProperty SelectedProcessProperty = DependencyProperty.Register("SelectedProcess", typeof(object), typeof(ProductPropertiesUC), new UIPropertyMetadata(null, SelectedProcessChanged));

    public ProductPropertiesUC()
    {
      InitializeComponent();
      // Tabs that exist after InitializeComponent are the preview and properties tabs. Every tab
      // at or beyond this index is a process tab, created in ProcessesChanged and removed there
      // again.
      m_fixedTabCount = TabMain.Items.Count;
      var pGrid = new System.Windows.Forms.PropertyGrid();
      pGrid.ToolbarVisible = false;
      pGrid.HelpVisible = false;
      HostProperties.Child = pGrid;
      // These bindings have no source, so they resolve against the inherited DataContext.
      // SelectedProcess is two-way so that tab clicks write back to it.
      var binding = new Binding("PropertyObject");
      SetBinding(PropertiesSourceProperty, binding);
      binding = new Binding("Processes");
      SetBinding(ProcessesProperty, binding);
      binding = new Binding("SelectedProcess");
      binding.Mode = BindingMode.TwoWay;
      SetBinding(SelectedProcessProperty, binding);
    }

    private static void PropertiesSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      var ppUc = (ProductPropertiesUC)d;
      /* derive WindowsFormsHost in order to access SelectedObject property of PropertyGrid*/
      var pGrid = ppUc.HostProperties.Child as System.Windows.Forms.PropertyGrid;
      if (pGrid != null)
      {
        pGrid.SelectedObject = e.NewValue;
      }
    }

    private static void ProcessesChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      var control = (ProductPropertiesUC)d;
      /* make sure that to release resources from Diagrams tab page */
      var diagramsListUc = control.Resources["diagramUc"] as ProductDiagramsUC;
      // One diagram control from the resources is shared by all process tabs, so its DataContext
      // is cleared before the tabs holding it are removed.
      diagramsListUc.DataContext = null;
      /* remove the tabs for each process */
      if (control.TabMain.Items.Count > control.m_fixedTabCount)
      {
        // Removing from the end keeps the remaining indices valid, and the fixed tabs are never
        // touched.
        for (int i = control.TabMain.Items.Count - 1; i >= control.m_fixedTabCount; i--)
        {
          control.TabMain.Items.RemoveAt(i);
        }
      }
      var processes = e.NewValue as IEnumerable;
      if (processes == null)
      {
        return;
      }
      /* creates a tab for each process */
      foreach (var process in processes)
      {
        // The process object is both header and DataContext, and SelectedProcessChanged finds the
        // tab by that DataContext.
        var tabPage = new TabItem { Header = process };
        tabPage.DataContext = process;
        control.TabMain.Items.Add(tabPage);
      }
    }

    private static void SelectedProcessChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      var control = (ProductPropertiesUC)d;
      if (e.NewValue == null)
      {
        return;
      }
      var tabC = control.TabMain;
      // The comparison is by reference, so the selected process must be the same instance that was
      // passed in Processes.
      var correspondingTp = tabC.Items.Cast<TabItem>().Where(ti => ti.DataContext != null).Where(ti => ti.DataContext == e.NewValue).FirstOrDefault();
      // Skipping an already selected tab avoids raising SelectionChanged again.
      if (correspondingTp != null && !correspondingTp.Equals(tabC.SelectedItem))
      {
        tabC.SelectedItem = correspondingTp;
      }
    }

    public object PropertiesSource
    {
      get
      {
        return GetValue(PropertiesSourceProperty);
      }
      set
      {
        SetValue(PropertiesSourceProperty, value);
      }
    }

    /// <summary>
    /// Get or sets the processes to be displayed to the pressure drops sitting 
    /// additional tab pages. 
    /// </summary>
    public IEnumerable Processes
    {
      get
      {
        return (IEnumerable)GetValue(ProcessesProperty);
      }
      set
      {
        SetValue(ProcessesProperty, value);
      }
    }

    /// <summary>
    /// gets the currently active process/tab
    /// </summary>
    public object SelectedProcess
    {
      get
      {
        return GetValue(SelectedProcessProperty);
      }
      set
      {
        SetValue(SelectedProcessProperty, value);
      }
    }

    readonly int m_fixedTabCount;
    #region control event handlers
    private void TabMainTabChanged(object sender, SelectionChangedEventArgs e)
    {
      var tabC = (TabControl)sender;
      // Only process tabs show diagrams. The single shared diagram control moves into whichever
      // process tab is selected. Selecting a fixed tab clears SelectedProcess through the two-way
      // binding.
      if (tabC.SelectedItem != null && tabC.SelectedIndex >= m_fixedTabCount)
      {
        var tabP = (TabItem)tabC.SelectedItem;
        var diagramUc = Resources["diagramUc"] as ProductDiagramsUC;
        // A control has one logical parent, so the tab that showed it before lets it go.
        if (diagramUc.Parent is TabItem)
          ((TabItem)diagramUc.Parent).Content = null;
        tabP.Content = diagramUc;
        diagramUc.DataContext = tabP.DataContext;
        diagramUc.RefreshImageSizes();
        // The check avoids writing an unchanged value back through the two-way binding.
        if (!Equals(SelectedProcess, tabP.DataContext))
        {
          SelectedProcess = tabP.DataContext;
        }
      }
      else
      {
        SelectedProcess = null;
      }
    }

    public Product3DGeometryUC Product3DGeometry { get { return Pr3DGeometryUC; } }

    private void TabItemProperties_OnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
      var tabItem = (TabItem)sender;
      /* stupid behaviour of WindowsForms PropertyGrid forces this code to prevent system crash due
       * to hiding the control */
      if (tabItem.Visibility != Visibility.Visible && tabItem.IsSelected)
      {
        // Moving the selection to the preview tab means a hidden properties tab is never left
        // selected.
        TabItemPreview.IsSelected = true;
      }
    }
    #endregion
  }
}
