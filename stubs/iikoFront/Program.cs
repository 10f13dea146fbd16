// Stand-in for iikoFront, iiko's cash-register program, which is not rebuilt: it does the host's part only.
// It fills PluginContext, loads the plugin and unloads it. iikoFront loads a plugin behind its licence
// check; this stand-in neither makes nor passes one.
using Newtonsoft.Json;
using Resto.Front.Api;
using System;
using System.Collections.Generic;
using System.IO;

namespace IikoFront
{
    /// <summary> Лог iikoFront: строка в консоль на каждое сообщение, с его уровнем впереди. </summary>
    public sealed class ConsoleLog : ILog
    {
        public void Info(string message) => Console.WriteLine("INFO " + message);

        public void Warn(string message) => Console.WriteLine("WARN " + message);

        public void Error(string message) => Console.WriteLine("ERROR " + message);

        public void Error(string message, Exception exception) => Error(message + " " + exception);
    }

    public sealed class Terminal : ITerminal
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
    }

    public sealed class Restaurant : IRestaurant
    {
        public string Name { get; set; }
        public string DepartmentCode { get; set; }
    }

    /// <summary> Данные кассы, которые iikoFront отдаёт плагину. </summary>
    public sealed class HostData : IOperationService
    {
        public Guid AgentId { get; set; }
        public Terminal Terminal { get; set; }
        public Restaurant Restaurant { get; set; }
        public Dictionary<string, string> DeliverySettings { get; set; }
        public List<Dictionary<string, string>> PointsOfSale { get; set; }
        public Dictionary<string, string> TerminalSettings { get; set; }
        public Dictionary<string, string> TerminalsGroup { get; set; }
        public Dictionary<string, string> DeliverySection { get; set; }

        public ITerminal GetHostTerminal() => Terminal;
        public IRestaurant GetHostRestaurant() => Restaurant;
        public object GetHostDeliverySettings() => DeliverySettings;
        public Guid GetHostAgentId() => AgentId;
        public object GetHostTerminalPointsOfSale() => PointsOfSale;
        public object GetHostTerminalSettings() => TerminalSettings;
        public object GetHostTerminalsGroup() => TerminalsGroup;
        public object GetDeliverySection() => DeliverySection;
    }

    public static class Program
    {
        /// <summary> Загружает плагин с данными кассы из JSON-файла args[0] и выгружает его по Enter. </summary>
        public static void Main(string[] args)
        {
            PluginContext.Log = new ConsoleLog();
            PluginContext.Operations = JsonConvert.DeserializeObject<HostData>(File.ReadAllText(args[0]));
            var plugin = new Plugin.EntryPoint();
            Console.ReadLine();
            plugin.Dispose();
        }
    }
}
