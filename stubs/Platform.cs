// Stand-in for the rehabilitation platform's SDK that launches the game: parameters it sends,
// parameters and results the game sends back (printed, one line each), and its language setting.
// The host's way in: LoadParameters from a JSON file, then raise Communication.OnInitialization.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine;
using UnityEngine.Events;

namespace Virtualis
{
    public static class GPv3
    {
        internal static readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        internal static readonly Dictionary<string, object> results = new Dictionary<string, object>();

        /// <summary>The value the platform sent, converted to T; a parameter it did not send throws.</summary>
        public static T GetParameter<T>(string name)
        {
            if (!parameters.TryGetValue(name, out object value))
            {
                throw new KeyNotFoundException("[GPv3] parameter '" + name + "' was not sent by the platform");
            }
            return (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
        }

        public static void SetParameter<T>(string name, T value) => parameters[name] = value;

        public static void SetResult<T>(string name, T value) => results[name] = value;

        /// <summary>Host: the platform's parameters, a JSON object of name to value, replace any held.</summary>
        public static void LoadParameters(string jsonFile)
        {
            parameters.Clear();
            foreach (JsonProperty p in JsonDocument.Parse(File.ReadAllText(jsonFile)).RootElement.EnumerateObject())
            {
                parameters[p.Name] = p.Value.ValueKind == JsonValueKind.Number ? p.Value.GetDouble()
                    : p.Value.ValueKind == JsonValueKind.True || p.Value.ValueKind == JsonValueKind.False ? p.Value.GetBoolean()
                    : (object)p.Value.ToString();
            }
        }

        /// <summary>Host: a new play session starts with nothing sent either way.</summary>
        public static void Reset()
        {
            parameters.Clear();
            results.Clear();
            PatientManager.Communication.OnInitialization = new UnityEvent();
        }

        internal static string Show(object value) => value is float f ? f.ToString("0.####", CultureInfo.InvariantCulture) : Convert.ToString(value, CultureInfo.InvariantCulture);
    }
}

namespace Virtualis.PatientManager
{
    public static class Communication
    {
        public static UnityEvent OnInitialization = new UnityEvent();

        public static void UpdateParameters(string name)
            => Debug.Log("[GPv3] send parameter " + name + " = " + (GPv3.parameters.TryGetValue(name, out object v) ? GPv3.Show(v) : ""));

        public static void UpdateAllResults()
            => Debug.Log("[GPv3] send results " + string.Join(", ", GPv3.results.Select(r => r.Key + " = " + GPv3.Show(r.Value))));
    }
}

namespace Virtualis.PatientManager.Settings
{
    public static class CommonSettings
    {
        /// <summary>The platform's language setting (the host reads it from --language).</summary>
        public static string Language { get; set; }

        public static void SetI2Language() => I2.Loc.LocalizationManager.CurrentLanguage = Language ?? "English";
    }
}
