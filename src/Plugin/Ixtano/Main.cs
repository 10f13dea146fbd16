using Plugin.Extension;
using System;
using System.Collections.Generic;

namespace Plugin.Ixtano
{
    /// <summary> Модуль Ixtano. </summary>
    public static class Main
    {
        /// <summary> Запуск модуля; его подписки кладутся в subscriptions. </summary>
        public static void Run(Stack<IDisposable> subscriptions)
        {
            // Logs through the Ixtano PluginContext, whose Log stays null until
            // PluginContext.Initialize runs.
            PluginContext.Log.Info(Consts.PluginName + " started.");
        }

        /// <summary> Остановка модуля. </summary>
        public static void Stop()
        {
            PluginContext.Log.Info(Consts.PluginName + " stopped.");
        }
    }
}
