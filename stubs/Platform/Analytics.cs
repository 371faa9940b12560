// Stand-in for the platform's analytics service: prints each event.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Platform
{
    public static class Analytics
    {
        public static void LogEvent(string name, IDictionary<string, object>? parameters = null) =>
            Console.WriteLine($"[analytics] {name}{string.Concat(parameters?.Select(p => $" {p.Key}={p.Value}") ?? [])}");
    }
}
