// Plain stand-in for BepInEx, the plugin loader: only the members that the plugin uses.
using System;
using UnityEngine;

namespace BepInEx
{
    public class BaseUnityPlugin : MonoBehaviour
    {
    }

    public class BepInPlugin : Attribute
    {
        /// <summary>
        /// Drops guid, name and version, which BepInEx keeps on the attribute.
        /// </summary>
        public BepInPlugin(string guid, string name, string version)
        {
        }
    }

    public class BepInDependency : Attribute
    {
        public BepInDependency(string guid)
        {
        }
    }
}
