// Plain stand-in for the game's hook assembly: the On.* hook events, run by the game's hooked methods in RoR2.cs.
using UnityEngine;
using UnityEngine.Networking;
using Game = RoR2;

namespace On.RoR2
{
    public static class GlobalEventManager
    {
        public delegate void orig_OnHitEnemy(Game.GlobalEventManager self, Game.DamageInfo damageInfo, GameObject victim);
        public delegate void hook_OnHitEnemy(orig_OnHitEnemy orig, Game.GlobalEventManager self, Game.DamageInfo damageInfo, GameObject victim);
        /// <summary>
        /// This is a plain static field here, so = replaces hooks and += chains them; in the game's
        /// hook assembly, On.* members are events that detour the method.
        /// </summary>
        public static hook_OnHitEnemy OnHitEnemy;
    }

    public static class PlayerCharacterMasterController
    {
        public delegate void orig_OnBodyStart(Game.PlayerCharacterMasterController self);
        public delegate void hook_OnBodyStart(orig_OnBodyStart orig, Game.PlayerCharacterMasterController self);
        public static hook_OnBodyStart OnBodyStart;
    }
}

namespace On.RoR2.Networking
{
    public static class GameNetworkManager
    {
        public delegate void orig_OnServerDisconnect(Game.Networking.GameNetworkManager self, NetworkConnection conn);
        public delegate void hook_OnServerDisconnect(orig_OnServerDisconnect orig, Game.Networking.GameNetworkManager self, NetworkConnection conn);
        public static hook_OnServerDisconnect OnServerDisconnect;
        public delegate void orig_OnClientConnect(Game.Networking.GameNetworkManager self, NetworkConnection conn);
        public delegate void hook_OnClientConnect(orig_OnClientConnect orig, Game.Networking.GameNetworkManager self, NetworkConnection conn);
        public static hook_OnClientConnect OnClientConnect;
    }
}
