/*
 * Base view model that raises PropertyChanged for derived setters and answers per-property
 * validation queries through OnValidate.
 */
using System;
using System.ComponentModel;

namespace BrowserControlLib.WPF.ViewModels
{
  public class CBaseViewModel : INotifyPropertyChanged, IDataErrorInfo
  {
    #region Property Changed Members
    public event PropertyChangedEventHandler PropertyChanged;
    #endregion
    protected virtual void OnPropertyChanged(string propertyName)
    {
      if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
    }
    string IDataErrorInfo.Error
    {
      // Only the per-property indexer is supported, and reading Error always throws.
      get { throw new NotSupportedException("IDataErrorInfo.Error is not supported, use IDataErrorInfo.this[propertyName] instead."); }
    }

    string IDataErrorInfo.this[string propertyName]
    {
      get
      {
        return OnValidate(propertyName);
      }
    }
    /// <summary>
    /// Derived classes override this to return an error message, and an empty string means the
    /// property is valid.
    /// </summary>
    protected virtual string OnValidate(string propertyName)
    {
      return string.Empty;
    }
  }
}
