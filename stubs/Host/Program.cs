// Stand-in for the part of the BepInEx loader that starts the plug-in: it puts Plugin on a new
// GameObject, which runs Plugin.Awake, and exits non-zero when Awake throws.
using System;
using FiendscryptionReheated;
using UnityEngine;

namespace Host
{
    public static class Program
    {
        public static int Main()
        {
            try
            {
                new GameObject(Plugin.PluginName).AddComponent<Plugin>();
                return 0;
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e);
                return 1;
            }
        }
    }
}
