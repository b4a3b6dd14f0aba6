/*
 * Defines the numeric codes that select an operation and an abstract factory that maps a code to
 * an IUCDEFunction. Concrete factories decide which class serves each code.
 */
using IXVEVO.SmartApp.UCDE.Win32.Exe.ExtLib.FFlag;

namespace IXVEVO.SmartApp.UCDE.Win32.Exe
{
  public enum CallingTypeEnum
  {
    /// <summary>
    /// Zero is INVALID, so a default or unset value selects no operation.
    /// </summary>
    INVALID = 0,
    SETUPB = 1,
    GETQPB = 2,
    SETQPB = 3,
    SETUSERSETTINGS = 4,
    GETUSERSETTINGS = 5,
    GETUPBTOFILE = 6,
    SETUPBWITHFILE = 7,
    SETQUEUESETTINGS = 8,
    GETDRIVERINFO = 9,
    GETUPB = 10,
    GETDPBTOFILE = 11,
    SETDESTDEVICEINFO = 12,
    GETGLOBALPC = 13,
    FFSCHEDULEDTASK = 14,
    FFINSTALL = 15,
    FFUPDATE = 16,
    PREINSTALL = 17,
    POSTINSTALL = 18,
    GETFEATUREFLAG = 19
  }
}

namespace IXVEVO.SmartApp.UCDE.Win32.Exe.ExtLib.Interface
{
  abstract class UCDECreateFactory
  {
    public abstract IUCDEFunction CreateUCDEFunction(CallingTypeEnum functionType);
  }

}
