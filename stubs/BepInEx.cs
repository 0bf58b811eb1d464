// Stand-in for BepInEx: the attribute that marks a plugin class, and the plugin base class, a
// MonoBehaviour. BepInEx's own part, adding the plugin to a GameObject, is the host's.
using System;
using UnityEngine;

namespace BepInEx
{
    [AttributeUsage(AttributeTargets.Class)]
    public class BepInPlugin : Attribute
    {
        public BepInPlugin(string GUID, string Name, string Version)
        {
            this.GUID = GUID;
            this.Name = Name;
            this.Version = Version;
        }

        public string GUID { get; }

        public string Name { get; }

        public string Version { get; }
    }

    public class BaseUnityPlugin : MonoBehaviour
    {
    }
}
