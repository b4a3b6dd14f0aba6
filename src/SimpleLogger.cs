/*
 * Appends timestamped lines to a log file named after the logger in the temp folder; each
 * GetLogger call makes a new instance, and each write opens and closes the file.
 */
using System;
using System.IO;

namespace IXVEVO.SmartApp.UCDE.Win32.Exe
{
  public class SimpleLogger
  {
    private readonly string _path;

    private SimpleLogger(string name)
    {
      _path = Path.Combine(Path.GetTempPath(), name + ".log");
    }

    public static SimpleLogger GetLogger(string name)
    {
      return new SimpleLogger(name);
    }

    public void WriteLog(string text)
    {
      File.AppendAllText(_path, $"{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff} {text}{Environment.NewLine}");
    }
  }
}
