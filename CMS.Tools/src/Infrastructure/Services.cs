using System;
using System.Collections.Generic;

namespace CMS.Tools.Infrastructure
{
    /// <summary>
    /// The registry of the services that a program sets up at start, one instance per service
    /// type.
    /// </summary>
    public static class Services
    {
        static readonly Dictionary<Type, object> services = new Dictionary<Type, object>();

        /// <summary>
        /// Registers the instance as the service; a later registration replaces it.
        /// </summary>
        public static void RegisterService<TService>(TService service)
        {
            services[typeof(TService)] = service;
        }

        /// <summary>
        /// The registered instance of the service, or null.
        /// </summary>
        public static TService GetService<TService>() where TService : class
        {
            return services.TryGetValue(typeof(TService), out var service) ? (TService)service : null;
        }
    }
}
