/*
 * The four stacks a FeatureFlag client can be built for.
 */
namespace IXVEVO.SmartApp.UCDE.Win32.Exe.ExtLib.FFlag.Def
{
  public enum STACK_INFO
  {
    DEV,
    PIE,
    STAGE,
    PROD
  }
}
