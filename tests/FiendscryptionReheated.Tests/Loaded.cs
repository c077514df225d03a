using System;
using System.Collections;
using FiendscryptionReheated;
using UnityEngine;
using Xunit;

// The game's state is static, so the tests run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace FiendscryptionReheated.Tests
{
    /// <summary>
    /// Loads Plugin once for the whole run, the way stubs/Host does.
    /// </summary>
    public static class Loaded
    {
        private static readonly Lazy<Plugin> plugin = new Lazy<Plugin>(() => new GameObject(Plugin.PluginName).AddComponent<Plugin>());

        public static Plugin Plugin => plugin.Value;

        /// <summary>
        /// Runs a coroutine to its end, with the coroutines it yields, as the game would.
        /// </summary>
        public static void Run(IEnumerator routine)
        {
            while (routine.MoveNext())
            {
                if (routine.Current is IEnumerator inner)
                {
                    Run(inner);
                }
            }
        }
    }
}
