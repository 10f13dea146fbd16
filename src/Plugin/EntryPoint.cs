/*
 * Starts a plugin for the host front-office API. The constructor sets up Serilog with Sentry and
 * host sinks, initializes view sessions and the Ixtano main module, then logs a snapshot of the
 * host terminal. Ixtano.Main.Run receives the shared subscriptions stack, and Dispose stops the
 * module, unwinds that stack and shuts down view sessions before flushing Serilog. Errors during
 * startup and shutdown go to the host log instead of being thrown.
 */
using Awesome.Iiko.ViewSession;
using Plugin.Extension;
using Resto.Front.Api;
using Resto.Front.Api.Attributes;
using Sentry.Serilog;
using Serilog;
using Serilog.Core;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Plugin
{
    /// <summary> Точка входа плагина.</summary>
    [PluginLicenseModuleId(61040018)]
    public sealed class EntryPoint : IFrontPlugin
    {
        /// <summary>
        /// Disposables collected during startup. Because this is a stack, Dispose releases them
        /// last-in first-out, so anything registered later is torn down before anything registered
        /// earlier.
        /// </summary>
        private readonly Stack<IDisposable> subscriptions;

        /// <summary> Конструктор. Вызывается системой при загрузке плагина. </summary>
        public EntryPoint()
        {
            subscriptions = new Stack<IDisposable>();
            // One try covers all four steps, so a failure in any step skips the steps after it.
            // The logger is set up first so that the later steps have a configured Log.Logger.
            try
            {
                InitializeComponents();
                ViewSession.Initialize();
                Ixtano.Main.Run(subscriptions);
                ShowCashRegisterData();
            }
            catch (Exception e)
            {
                // This goes to the host log because a failure during logger setup would leave
                // Serilog's default silent logger in place.
                PluginContext.Log.Error(e.Message, e);
            }
        }

        /// <summary> Показывает данные кассового аппарата </summary>
        private void ShowCashRegisterData()
        {
            try
            {
                // This is logged at Warning so that, with MinimumEventLevel set to Warning below,
                // it reaches Sentry as an event and not only as a breadcrumb.
                Log.Warning(
                    "Start project:{ProjectName}, version:{ReleaseVersion}, env:{ReleaseType}", 
                    Consts.ProjectName,
                    Consts.ReleaseVersion,
                    "market"
                );

                // All host lookups share this try, so one failing call drops the whole snapshot,
                // and the error is written to the host log.
                var terminal = PluginContext.Operations.GetHostTerminal();
                var restaurant = PluginContext.Operations.GetHostRestaurant();
                var deliverySettings = PluginContext.Operations.GetHostDeliverySettings();
                var hostAgentId = PluginContext.Operations.GetHostAgentId();
                var hostTerminalPointsOfSale = PluginContext.Operations.GetHostTerminalPointsOfSale();
                var hostTerminalSettings = PluginContext.Operations.GetHostTerminalSettings();
                var hostTerminalsGroup = PluginContext.Operations.GetHostTerminalsGroup();
                var restaurantSection = PluginContext.Operations.GetDeliverySection();
                // The @ operator makes Serilog destructure these objects into structured
                // properties. HostAgentId has no @ and is rendered as a scalar value.
                Log.Warning(
                    "Информация об устрйостве:\n" +
                    " Terminal: {@Terminal}\n" +
                    " Restaurant: {@Restaurant}\n" +
                    " DeliverySettings: {@DeliverySettings}\n" +
                    " HostAgentId: {HostAgentId}\n" +
                    " PointOfSales: {@PointOfSales}\n" +
                    " HostTerminalSettings: {@HostTerminalSettings}\n" +
                    " TerminalsGroup: {@TerminalsGroup}\n" +
                    " RestaurantSection: {@RestaurantSection}",
                    terminal,
                    restaurant,
                    deliverySettings,
                    hostAgentId,
                    hostTerminalPointsOfSale,
                    hostTerminalSettings,
                    hostTerminalsGroup,
                    restaurantSection
                );
            }
            catch (Exception e)
            {
                PluginContext.Log.Error(e.Message, e);
            }
        }

        /// <summary>Инициализация компонентов.</summary>
        private void InitializeComponents()
        {
            InitializeLogger();
            // This is fully qualified because the bare PluginContext in this file resolves to the
            // Resto.Front.Api class.
            Plugin.Ixtano.PluginContext.Initialize();
        }

        /// <summary>Инициализация логгера.</summary>
        private static void InitializeLogger()
        {
            // Every event from this logger carries the enriched properties and is written to two
            // sinks, Sentry and IikoSink.
            Log.Logger = new LoggerConfiguration()
                .Enrich.WithProperty("ProjectName", Consts.ProjectName) // делаем возможность фильтровать по этому свойству в nocode аналитике
                .Enrich.WithProperty("SourceName", Consts.SourceName)
                .Enrich.WithProperty("ReleaseVersion", Consts.ReleaseVersion)
                .Enrich.WithProperty("ReleaseType", "market")
                .WriteTo.Sentry(item =>
                {
                    item.Dsn = "https://PUBLIC_KEY@sentry.example/0";
                    item.SendDefaultPii = true;
                    item.StackTraceMode = Sentry.StackTraceMode.Enhanced;
                    // Information-and-above events are kept as breadcrumbs, up to the last 300,
                    // and attached to the next Warning-or-higher event sent to Sentry.
                    item.MaxBreadcrumbs = 300;
                    item.Environment = "market";
                    item.Release = Consts.ReleaseVersion;
                    item.MinimumBreadcrumbLevel = Serilog.Events.LogEventLevel.Information;
                    item.MinimumEventLevel = Serilog.Events.LogEventLevel.Warning;
                    item.DefaultTags.Add("ProjectName", Consts.ProjectName);
                    item.DefaultTags.Add("SourceName", Consts.SourceName);
                    item.DefaultTags.Add("ReleaseVersion", Consts.ReleaseVersion);
                    item.DefaultTags.Add("ReleaseType", "market");
                    // These tag values are read once while the logger is configured, so later
                    // changes on the host are not reflected. If a host call here throws,
                    // InitializeLogger fails and the constructor skips every remaining step.
                    AddIikoTags(item);
                })
                .WriteTo.IikoSink(null)
                .CreateLogger();
        }

        /// <summary> Добавляет теги из данных iiko в сентри </summary>
        private static void AddIikoTags(SentrySerilogOptions item)
        {
            var hostAgentId = PluginContext.Operations.GetHostAgentId();
            item.DefaultTags.Add("HostAgentId", hostAgentId.ToString());
            var terminal = PluginContext.Operations.GetHostTerminal();
            item.DefaultTags.Add("TerminalId", terminal.Id.ToString());
            item.DefaultTags.Add("TerminalName", terminal.Name);
            var restaurant = PluginContext.Operations.GetHostRestaurant();
            item.DefaultTags.Add("RestaurantName", restaurant.Name);
            item.DefaultTags.Add("DepartmentCode", restaurant.DepartmentCode);
        }

        /// <summary>
        /// Shuts down in this order: main module, subscriptions, view sessions, then logging.
        /// </summary>
        public void Dispose()
        {
            try
            {
                // InvalidComObjectException is swallowed without logging, here and in the loop
                // below. Any other exception is logged and shutdown continues.
                Ixtano.Main.Stop();
            }
            catch (System.Runtime.InteropServices.InvalidComObjectException)
            {
            }
            catch (Exception e)
            {
                PluginContext.Log.Error(e.Message, e);
            }

            // Each Pop has its own try, so one failing Dispose does not stop the remaining
            // subscriptions from being released.
            while (subscriptions.Any())
            {
                try
                {
                    subscriptions.Pop().Dispose();
                }
                catch (System.Runtime.InteropServices.InvalidComObjectException)
                {
                }
                catch (Exception e)
                {
                    PluginContext.Log.Error(e.Message, e);
                }
            }

            try
            {
                ViewSession.Shutdown();
            }
            catch (Exception e)
            {
                PluginContext.Log.Error(e.Message, e);
            }

            // Flushes buffered Serilog events, including those bound for Sentry. It runs after the
            // other steps so anything they wrote through Serilog is still delivered. The final
            // message uses the host log because Serilog is closed by then.
            Log.CloseAndFlush();
            PluginContext.Log.Info("Plugin stopped.");
        }
    }
}
