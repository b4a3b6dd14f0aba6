// Stand-in for LaunchDarkly's SDK and its service, which can't be had here: the flags of each project's
// environment are read from the JSON file at the path in LAUNCHDARKLY_FLAGS, laid out as
// { "<project key>": { "<environment key>": { "<flag key>": <value>, ... } } }
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace LaunchDarkly.Sdk
{
  public enum LdValueType { Null, Bool, Number, String, Array, Object }

  public sealed class LdValue
  {
    private readonly JToken _token;

    internal LdValue(JToken token)
    {
      _token = token;
    }

    public LdValueType Type
    {
      get
      {
        switch (_token.Type)
        {
          case JTokenType.Boolean: return LdValueType.Bool;
          case JTokenType.Integer:
          case JTokenType.Float: return LdValueType.Number;
          case JTokenType.String: return LdValueType.String;
          case JTokenType.Array: return LdValueType.Array;
          case JTokenType.Object: return LdValueType.Object;
          default: return LdValueType.Null;
        }
      }
    }

    public string ToJsonString()
    {
      return _token.ToString(Formatting.None);
    }
  }

  public sealed class LdClient
  {
    private readonly string _projectKey;
    private readonly string _environmentKey;

    public LdClient(string projectKey, string environmentKey)
    {
      _projectKey = projectKey;
      _environmentKey = environmentKey;
    }

    public IDictionary<string, LdValue> AllFlags()
    {
      var flags = JObject.Parse(File.ReadAllText(System.Environment.GetEnvironmentVariable("LAUNCHDARKLY_FLAGS")));
      var environment = flags[_projectKey]?[_environmentKey] as JObject ?? new JObject();
      return environment.Properties().ToDictionary(p => p.Name, p => new LdValue(p.Value));
    }
  }
}
