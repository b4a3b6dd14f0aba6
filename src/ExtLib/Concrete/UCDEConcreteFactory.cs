/*
 * Maps each calling type to a new instance of the function that handles it, one new object per
 * call.
 */
using IXVEVO.SmartApp.UCDE.Win32.Exe.ExtLib.Interface;

namespace IXVEVO.SmartApp.UCDE.Win32.Exe.ExtLib.Concrete
{
  class UCDEConcreteFactory : UCDECreateFactory
  {
    public override IUCDEFunction CreateUCDEFunction(CallingTypeEnum functionType)
    {
      switch (functionType)
      {
        case CallingTypeEnum.SETUPB: return new UCDESetUPB();
        case CallingTypeEnum.GETQPB: return new UCDEGetQPB();
        case CallingTypeEnum.SETUSERSETTINGS: return new UCDESetUserSettings();
        case CallingTypeEnum.SETUPBWITHFILE: return new UCDESetUPBWithFile();
        case CallingTypeEnum.SETQUEUESETTINGS: return new UCDESetQueueSettings();
        case CallingTypeEnum.FFUPDATE: return new UCDEFFUpdate();
        // A calling type without a case, such as GETUPB, gives null, which Program turns into an
        // error naming the type.
        default: return null;
      }
    }
  }
}
