/*
 * Registers the source-generated Refit client for IApiInterface when this module is initialized,
 * before its other code runs, so RestService.For<IApiInterface> can build it. PreserveAttribute is
 * the marker that the generated classes carry for the linker.
 */
using System;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace ZenvaTixRefitInternalGenerated
{
    /// <summary>Atrybut, którym Refit.g.cs oznacza wygenerowane klasy (zachowanie przy linkowaniu).</summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum | AttributeTargets.Constructor | AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event | AttributeTargets.Interface | AttributeTargets.Delegate)]
    sealed class PreserveAttribute : Attribute
    {
    }
}

namespace Refit.Implementation
{
    /// <summary>
    /// Rejestruje w Refit implementację IApiInterface z Refit.g.cs, żeby RestService.For&lt;IApiInterface&gt; ją zwracał.
    /// </summary>
    static class RejestracjaRefit
    {
        [ModuleInitializer]
        internal static void Zarejestruj()
        {
            // The class is looked up by name among Generated's non-public nested types; if it is
            // absent, implementacja is null and Activator.CreateInstance throws when a client is
            // created.
            Type implementacja = typeof(Generated).GetNestedType("ZenvaTixIApiInterface", BindingFlags.NonPublic);
            RestService.RegisterGeneratedFactory(typeof(global::ZenvaTix.IApiInterface),
                (client, requestBuilder) => Activator.CreateInstance(implementacja, client, requestBuilder));
        }
    }
}
