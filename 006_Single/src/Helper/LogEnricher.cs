/*
 * Drops the SourceContext property from each Serilog event before it is written.
 */
using Serilog.Core;
using Serilog.Events;

namespace Single.Helper;

public class LogEnricher : ILogEventEnricher
{
    public void Enrich(LogEvent logEvent, ILogEventPropertyFactory propertyFactory)
    {
        logEvent.RemovePropertyIfPresent("SourceContext");
    }
}
