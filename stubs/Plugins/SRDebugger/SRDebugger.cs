// Stands in for SRDebugger and SRF (Stompy Robot): a debug service whose panel is never shown, the service locator and string Fmt.
using System;
using System.Collections.Generic;

namespace SRDebugger.Services
{
    public interface IDebugService
    {
        void HideDebugPanel();
    }
}

namespace SRF.Service
{
    public static class SRServiceManager
    {
        static readonly Dictionary<Type, object> services = new Dictionary<Type, object> { { typeof(SRDebugger.Services.IDebugService), new DebugService() } };

        public static T GetService<T>() where T : class
        {
            object s;
            return services.TryGetValue(typeof(T), out s) ? (T)s : null;
        }

        sealed class DebugService : SRDebugger.Services.IDebugService
        {
            public void HideDebugPanel() { }
        }
    }
}

namespace SRF
{
    public static class SRFStringExtensions
    {
        public static string Fmt(this string formatString, params object[] args) { return string.Format(formatString, args); }
    }
}
