/*
 * Tests drive the plugin as the host would: they fill PluginContext with a ConsoleLog and host
 * data, construct and dispose EntryPoint, and assert on the console text. The theory instead
 * routes a Serilog logger through IikoSink into ConsoleLog and checks the single line each level
 * produces.
 */
using IikoFront;
using Plugin.Extension;
using Resto.Front.Api;
using Serilog;
using Serilog.Events;
using System;
using System.IO;
using Xunit;

namespace Plugin.Tests
{
    /// <summary> Загрузка и выгрузка плагина и IikoSink; общие PluginContext, Log.Logger и консоль, поэтому один класс. </summary>
    public class EntryPointTests
    {
        /// <summary>
        /// Restores the previous Console.Out in finally, so a throwing action does not leave later
        /// tests writing into this buffer.
        /// </summary>
        private static string CaptureConsole(Action action)
        {
            var console = Console.Out;
            var output = new StringWriter();
            Console.SetOut(output);
            try
            {
                action();
            }
            finally
            {
                Console.SetOut(console);
            }
            return output.ToString();
        }

        [Fact]
        public void LoadAndUnloadLogHostData()
        {
            PluginContext.Log = new ConsoleLog();
            PluginContext.Operations = new HostData
            {
                Terminal = new Terminal { Name = "Касса 7" },
                Restaurant = new Restaurant { Name = "Кафе", DepartmentCode = "DEP-42" }
            };

            // Both construction and Dispose run inside the capture, so start-up and shutdown lines
            // land in one string.
            var log = CaptureConsole(() => new EntryPoint().Dispose());

            Assert.Contains("Start project:\"iiko-ixtano\"", log);
            Assert.Contains("Касса 7", log);
            Assert.Contains("DEP-42", log);
            Assert.DoesNotContain("ERROR", log);
            Assert.EndsWith("INFO Plugin stopped.", log.TrimEnd());
        }

        [Fact]
        public void LoadWithoutHostOperationsLogsErrorAndStillUnloads()
        {
            PluginContext.Log = new ConsoleLog();
            PluginContext.Operations = null;

            // With Operations null the test expects an ERROR naming AddIikoTags, yet unloading
            // must still finish.
            var log = CaptureConsole(() => new EntryPoint().Dispose());

            Assert.Contains("ERROR ", log);
            Assert.Contains("AddIikoTags", log);
            Assert.EndsWith("INFO Plugin stopped.", log.TrimEnd());
        }

        [Theory]
        [InlineData(LogEventLevel.Error, true, "ERROR m System.Exception: boom")]
        [InlineData(LogEventLevel.Error, false, "ERROR m")]
        [InlineData(LogEventLevel.Information, false, "INFO m")]
        [InlineData(LogEventLevel.Warning, false, "WARN m")]
        public void IikoSinkWritesByLevel(LogEventLevel level, bool withException, string expected)
        {
            PluginContext.Log = new ConsoleLog();
            var logger = new LoggerConfiguration().WriteTo.IikoSink().CreateLogger();

            var log = CaptureConsole(() => logger.Write(level, withException ? new Exception("boom") : null, "m"));

            // TrimEnd drops the newline that WriteLine adds; with an exception, ConsoleLog joins
            // message and exception with a space, giving "ERROR m System.Exception: boom".
            Assert.Equal(expected, log.TrimEnd());
        }
    }
}
