/*
 * Keeps one settable service provider and resolves services from it by type.
 */
using Microsoft.Extensions.DependencyInjection;
using System;

namespace PrireRa.DI
{
    public static class Ioc
    {
        public static IServiceProvider Instance { get; set; }

        public static T Get<T>()
        {
            // Instance must be assigned first; an unregistered type yields default instead of
            // throwing.
            return Instance.GetService<T>();
        }
    }
}
