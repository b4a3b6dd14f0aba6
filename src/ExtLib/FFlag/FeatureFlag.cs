/*
 * Fetches every flag of one LaunchDarkly project's environment, chosen by driver stack, as its
 * key, its value as JSON text and its value type.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using IXVEVO.SmartApp.UCDE.Win32.Exe.ExtLib.FFlag.Def;
using IXVEVO.SmartApp.UCDE.Win32.Exe.ExtLib.FFlag.Features;
using LaunchDarkly.Sdk;

namespace IXVEVO.SmartApp.UCDE.Win32.Exe.ExtLib.FFlag
{
  public class FeatureFlag
  {
    /// <summary>
    /// A stack without an entry here makes the constructor throw KeyNotFoundException.
    /// </summary>
    private static readonly Dictionary<STACK_INFO, string> ENVIRONMENT = new Dictionary<STACK_INFO, string>
    {
      { STACK_INFO.DEV, STACK_NAME.DEV },
      { STACK_INFO.PIE, STACK_NAME.PIE },
      { STACK_INFO.STAGE, STACK_NAME.STAGE },
      { STACK_INFO.PROD, STACK_NAME.PROD }
    };

    private readonly LdClient _client;

    public FeatureFlag(string project, STACK_INFO stack)
    {
      _client = new LdClient(project, ENVIRONMENT[stack]);
    }

    public Task<List<FlagInfo>> GetAllFeatures()
    {
      // AllFlags runs on a thread-pool task so the caller can await it; values are kept as JSON
      // text, so a string value keeps its quotes.
      return Task.Run(() => _client.AllFlags()
        .Select(f => new FlagInfo { name = f.Key, value = f.Value.ToJsonString(), type = f.Value.Type })
        .ToList());
    }
  }
}
