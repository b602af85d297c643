// Stand-in for Firebase Analytics: no server; every logged event is kept with its parameters and written to
// the log.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Firebase.Analytics
{
    public class Parameter
    {
        /// <summary>
        /// Firebase's Parameter also accepts a double value; this stub takes only string and long.
        /// </summary>
        public Parameter(string name, string value) : this(name, (object)value) { }
        public Parameter(string name, long value) : this(name, (object)value) { }

        private Parameter(string name, object value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; }
        public object Value { get; }

        public override string ToString() => $"{Name}={Value}";
    }

    public static class FirebaseAnalytics
    {
        public const string EventEarnVirtualCurrency = "earn_virtual_currency";
        public const string EventLevelEnd = "level_end";
        public const string EventLevelStart = "level_start";
        public const string ParameterLevel = "level";
        public const string ParameterScore = "score";

        /// <summary>Every event logged so far, oldest first.</summary>
        public static readonly List<(string Name, Parameter[] Parameters)> LoggedEvents =
            new List<(string Name, Parameter[] Parameters)>();

        public static void LogEvent(string name) => LogEvent(name, new Parameter[0]);
        public static void LogEvent(string name, string parameterName, string parameterValue) =>
            LogEvent(name, new Parameter(parameterName, parameterValue));
        public static void LogEvent(string name, string parameterName, long parameterValue) =>
            LogEvent(name, new Parameter(parameterName, parameterValue));

        public static void LogEvent(string name, params Parameter[] parameters)
        {
            LoggedEvents.Add((name, parameters));
            Debug.Log($"Firebase Analytics: {name} {string.Join(", ", parameters.Select(p => p.ToString()))}");
        }
    }
}
