/*
 * Exception type with the three usual constructors; the thread manager's unhandledException event
 * passes it to receiveOtherThreadException for logging.
 */
using System;

using MagiQpdSrv;
using QProductBrowse.Common;
using QProductBrowse.Properties;

namespace QProductBrowse.QProductBrowserForm.QProductBrowseThreading
{
  internal class CUnhandledThreadException : Exception
  {
    public CUnhandledThreadException() { }
    public CUnhandledThreadException(string message) : base(message) { }
    public CUnhandledThreadException(string message, Exception inner) : base(message, inner) { }
  }
}
