/*
 * Holds the strings the feature-flag code compares against: project keys, stack labels, the
 * registry key that caches flag payloads, and the step and category values found inside flag JSON.
 */
namespace IXVEVO.SmartApp.UCDE.Win32.Exe.ExtLib.FFlag.Def
{
  public static class PROJECT_INFO
  {
    public const string SMART_DRIVER = "smartdriver";
    public const string CLIENTSW_POTG = "clientsw-potg";
  }

  public static class STACK_NAME
  {
    public const string DEV = "dev";
    public const string PIE = "pie";
    public const string STAGE = "stg";
    public const string PROD = "pro";
  }

  public static class REGISTRY_PATH
  {
    /// <summary>
    /// UCDEFFUpdate stores each flag's last handled JSON here, as a value named after the flag.
    /// </summary>
    public const string keyName = @"HKEY_CURRENT_USER\SOFTWARE\IXVEVO\IXVEVO Smart Printing\FeatureFlag";
  }

  public static class APPLICATION_STEP
  {
    public const string INSTALLATION = "Installation";
    public const string CHANGE_MODEL = "Change-Model";
    public const string ALWAYS = "Always";
  }

  public static class CATEGORY
  {
    public const string UPB = "UPB";
    public const string QPB = "QPB";
    public const string TICKET = "Ticket";
  }

  /// <summary>
  /// These capitalised labels are a separate set from the lowercase STACK_NAME values.
  /// </summary>
  public static class DRIVER_STACK_NAME
  {
    public const string PIE = "Pie";
    public const string STAGE = "Stage";
    public const string PROD = "Prod";
  }
}
