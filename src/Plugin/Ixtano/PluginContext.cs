using Resto.Front.Api;

namespace Plugin.Ixtano
{
    /// <summary> Контекст модуля Ixtano. </summary>
    public static class PluginContext
    {
        /// <summary> Лог iikoFront. </summary>
        public static ILog Log { get; private set; }

        /// <summary> Инициализация контекста из контекста iikoFront. </summary>
        public static void Initialize()
        {
            // Keeps the host log as set at call time; a later reassignment there isn't seen.
            Log = Resto.Front.Api.PluginContext.Log;
        }
    }
}
