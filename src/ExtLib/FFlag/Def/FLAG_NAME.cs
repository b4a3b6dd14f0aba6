/*
 * Feature-flag keys as string constants; a constant's name need not match its key string.
 */
namespace IXVEVO.SmartApp.UCDE.Win32.Exe.ExtLib.FFlag.Def
{
  public static class FLAG_NAME
  {
    public const string UPB_DASHBOARD_SYNC = "upb-dashboard-sync-default";
    public const string UPB_DASHBOARD_SYNC_OPTION_VISIBLE = "upb-dashboard-sync-option-visible";
    public const string REMOTE_PRINTING_JOB_DELIVERY_TYPE = "remote-delivery-type";
  }
}
