// Stand-in for Resto.Front.Api, the plugin API of iikoFront (the host), which NuGet does not serve.
// It holds only the members this plugin calls; the host (here stubs/iikoFront) fills PluginContext.
using System;

namespace Resto.Front.Api
{
    public interface IFrontPlugin : IDisposable
    {
    }

    public interface ILog
    {
        void Info(string message);
        void Warn(string message);
        void Error(string message);
        void Error(string message, Exception exception);
    }

    public interface ITerminal
    {
        Guid Id { get; }
        string Name { get; }
    }

    public interface IRestaurant
    {
        string Name { get; }
        string DepartmentCode { get; }
    }

    public interface IOperationService
    {
        ITerminal GetHostTerminal();
        IRestaurant GetHostRestaurant();
        object GetHostDeliverySettings();
        Guid GetHostAgentId();
        object GetHostTerminalPointsOfSale();
        object GetHostTerminalSettings();
        object GetHostTerminalsGroup();
        object GetDeliverySection();
    }

    public static class PluginContext
    {
        public static ILog Log { get; set; }
        public static IOperationService Operations { get; set; }
    }
}

namespace Resto.Front.Api.Attributes
{
    /// <summary> Помечает модуль лицензии плагина; проверку делает iikoFront, не этот стенд. </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class PluginLicenseModuleIdAttribute : Attribute
    {
        public PluginLicenseModuleIdAttribute(int moduleId)
        {
        }
    }
}
