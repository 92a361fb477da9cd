/*
 * Thin static wrapper over Xamarin.Forms DependencyService: services are registered by interface,
 * optionally with an implementation type, and fetched by interface, with a named accessor for each
 * core service. Get returns null for an interface nothing was registered under, so registration
 * has to happen before any accessor is called.
 */
using GaltaNia.Api;
using GaltaNia.Data;
using GaltaNia.Data.Storage;
using GaltaNia.Identity;
using GaltaNia.Messaging;
using GaltaNia.Messaging.Sms;
using Xamarin.Forms;

namespace GaltaNia
{
    public class Registry
    {
        public static void Register<T>() where T : class
        {
            DependencyService.Register<T>();
        }

        public static void Register<T, TImpl>() where T : class where TImpl : class, T
        {
            DependencyService.Register<T, TImpl>();
        }

        /// <summary>
        /// Uses the default global-instance fetch, so repeated lookups of the same interface return
        /// one shared object.
        /// </summary>
        public static T Get<T>() where T : class
        {
            return DependencyService.Get<T>();
        }

        public static IApiService ApiService()
        {
            return DependencyService.Get<IApiService>();
        }

        public static IDbContext DbContext()
        {
            return DependencyService.Get<IDbContext>();
        }

        public static IInMemoryDb InMemoryDb()
        {
            return DependencyService.Get<IInMemoryDb>();
        }

        public static ISmsSender SmsSender()
        {
            return DependencyService.Get<ISmsSender>();
        }

        public static IPushNotificationHandler PushNotificationHandler()
        {
            return DependencyService.Get<IPushNotificationHandler>();
        }

        public static IAuthenticationService AuthenticationService()
        {
            return DependencyService.Get<IAuthenticationService>();
        }

        public static IStorage Storage()
        {
            return DependencyService.Get<IStorage>();
        }
    }
}
