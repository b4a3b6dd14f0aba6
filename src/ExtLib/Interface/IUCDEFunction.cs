/*
 * Contract for one operation: Run takes an argument and completes asynchronously.
 */
using System.Threading.Tasks;

namespace IXVEVO.SmartApp.UCDE.Win32.Exe.ExtLib.Interface
{
  public interface IUCDEFunction
  {
    Task Run(InterfaceArgument argument);
  }
}
