/*
 * Holds one switch that turns browser telemetry on or off; a new instance starts with it off until
 * a caller sets it.
 */
namespace QProductBrowse
{
  // Telemetry settings class -------------------------------------------------
  public class CBrowserTelemetrySettings
  {
    // Constructor ------------------------------------------------------------
    public CBrowserTelemetrySettings()
    {
      telemetryEnabled = false;
    }

    // Data -------------------------------------------------------------------
    public bool telemetryEnabled { get; set; }
  }
}
