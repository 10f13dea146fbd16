/*
 * Adds an IikoSink extension for a Serilog sink configuration, so a logger can register the iiko
 * sink through WriteTo.
 */
using Plugin.Extension.LogEventSinks;
using System;

using Serilog;
using Serilog.Core;

using Serilog.Configuration;
using Serilog.Events;

namespace Plugin.Extension
{
    public static class LoggerSinkConfigurationExtensions
    {
        public static LoggerConfiguration IikoSink(
             this LoggerSinkConfiguration loggerConfiguration,
             IFormatProvider formatProvider = null)
        {
            // A Verbose minimum means this sink filters nothing itself; the logger's own minimum
            // level decides what reaches it.
            return loggerConfiguration.Sink(
                new IikoSink(formatProvider),
                restrictedToMinimumLevel: LogEventLevel.Verbose);
        }
    }
}
