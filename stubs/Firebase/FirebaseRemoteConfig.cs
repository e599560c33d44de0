// Stand-in for Firebase Remote Config (server replaced): a fetch reads the JSON object file named by REMOTE_CONFIG_FILE.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using UnityEngine;

namespace Firebase.RemoteConfig
{
	public enum LastFetchStatus { Success, Failure, Pending }

	public enum FetchFailureReason { Invalid, Throttled, Error }

	public class ConfigInfo
	{
		public LastFetchStatus LastFetchStatus { get; internal set; } = LastFetchStatus.Pending;
		public FetchFailureReason LastFetchFailureReason { get; internal set; } = FetchFailureReason.Invalid;
	}

	public struct ConfigValue
	{
		readonly string value;
		internal ConfigValue(string value) { this.value = value ?? ""; }

		public string StringValue { get { return value ?? ""; } }
		public long LongValue { get { long v; return long.TryParse(StringValue, NumberStyles.Integer, CultureInfo.InvariantCulture, out v) ? v : 0; } }
		public double DoubleValue { get { double v; return double.TryParse(StringValue, NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : 0; } }
		public bool BooleanValue
		{
			get
			{
				string s = StringValue.Trim().ToLowerInvariant();
				return s == "true" || s == "1" || s == "yes" || s == "on";
			}
		}
	}

	public static class FirebaseRemoteConfig
	{
		static Dictionary<string, string> defaults = new Dictionary<string, string>();
		static Dictionary<string, string> fetched, active = new Dictionary<string, string>();

		static FirebaseRemoteConfig() { EngineHost.Resetting += Reset; }

		static void Reset()
		{
			defaults = new Dictionary<string, string>();
			active = new Dictionary<string, string>();
			fetched = null;
			Info = new ConfigInfo();
		}

		public static ConfigInfo Info { get; private set; } = new ConfigInfo();

		public static void SetDefaults(IDictionary<string, object> values)
		{
			defaults = values.ToDictionary(p => p.Key, p => p.Value is bool b ? (b ? "true" : "false") : Convert.ToString(p.Value, CultureInfo.InvariantCulture));
		}

		// Every fetch reads the file (no cache): a JSON object whose values are kept as strings.
		public static Task FetchAsync(TimeSpan cacheExpiration)
		{
			string path = Environment.GetEnvironmentVariable("REMOTE_CONFIG_FILE");
			try
			{
				if (string.IsNullOrEmpty(path)) throw new FileNotFoundException("REMOTE_CONFIG_FILE is not set");
				using (var doc = JsonDocument.Parse(File.ReadAllText(path)))
					fetched = doc.RootElement.EnumerateObject().ToDictionary(p => p.Name,
						p => p.Value.ValueKind == JsonValueKind.String ? p.Value.GetString() : p.Value.GetRawText());
				Info = new ConfigInfo { LastFetchStatus = LastFetchStatus.Success };
				EngineHost.Print("[config] fetch success: " + fetched.Count + " keys");
			}
			catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is JsonException || e is InvalidOperationException)
			{
				// Every failure is reported with reason Error; Firebase can also answer Throttled
				// when fetches come too often.
				Info = new ConfigInfo { LastFetchStatus = LastFetchStatus.Failure, LastFetchFailureReason = FetchFailureReason.Error };
				EngineHost.Print("[config] fetch failure: " + e.Message);
			}
			// The file is read before returning, so the task is already complete, whereas
			// Firebase's fetch finishes later after a network round trip.
			return Task.CompletedTask;
		}

		// Makes the last fetched values readable; false when there is nothing new to activate.
		public static bool ActivateFetched()
		{
			if (fetched == null) return false;
			active = fetched;
			fetched = null;
			return true;
		}

		public static IEnumerable<string> Keys { get { return active.Keys.Union(defaults.Keys).ToList(); } }

		public static ConfigValue GetValue(string key)
		{
			string v;
			if (active.TryGetValue(key, out v) || defaults.TryGetValue(key, out v)) return new ConfigValue(v);
			return new ConfigValue("");
		}
	}
}
