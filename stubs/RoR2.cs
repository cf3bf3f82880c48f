// Plain stand-in for Risk of Rain 2's own code: only the members that the plugin and the example use.
// A hooked method hands each hook added in On.cs its own body as orig, or runs that body when none is added.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;
using UnityEngine.Networking;

namespace RoR2
{
    public enum ItemIndex
    {
        None = -1
    }

    public enum ItemTier
    {
        Tier2
    }

    public enum ItemTag
    {
        Damage, OnKillEffect
    }

    public enum DamageType
    {
        Generic, WeakPointHit
    }

    public class ItemDef
    {
        public string name, nameToken, pickupToken, descriptionToken, loreToken, pickupIconPath, pickupModelPath;
        public ItemTag[] tags;
        public ItemTier tier;
        public bool canRemove, hidden;
        public ItemIndex itemIndex = ItemIndex.None;
    }

    public class DamageInfo
    {
        public GameObject attacker;
        public Vector3 position;
        public bool crit;
        public float damage;
        public DamageType damageType;
    }

    public class Inventory : MonoBehaviour
    {
        readonly Dictionary<ItemIndex, int> itemStacks = new Dictionary<ItemIndex, int>();

        public void GiveItem(ItemIndex itemIndex, int count) => itemStacks[itemIndex] = GetItemCount(itemIndex) + count;

        public int GetItemCount(ItemIndex itemIndex) => itemStacks.TryGetValue(itemIndex, out int count) ? count : 0;
    }

    public class CharacterBody : MonoBehaviour
    {
        public Inventory inventory;
    }

    public class HealthComponent : MonoBehaviour
    {
        public float health;

        /// <summary>
        /// This takes the damage off exactly, with none of the game's armor, shield or barrier
        /// handling.
        /// </summary>
        public void TakeDamage(DamageInfo damageInfo) => health -= damageInfo.damage;
    }

    public class PingerController : MonoBehaviour
    {
        public PingInfo currentPing;

        public struct PingInfo
        {
            public GameObject targetGameObject;
        }
    }

    public class CharacterMaster : MonoBehaviour
    {
        public GameObject bodyInstanceObject;

        public GameObject GetBodyObject() => bodyInstanceObject;
    }

    public class PlayerCharacterMasterController : MonoBehaviour
    {
        public static readonly List<PlayerCharacterMasterController> instances = new List<PlayerCharacterMasterController>();
        public CharacterMaster master;

        // As the game's OnEnable does.
        public PlayerCharacterMasterController() => instances.Add(this);

        /// <summary>
        /// The orig given to hooks is empty here, so calling it runs none of the game's body-start
        /// code.
        /// </summary>
        public void OnBodyStart() => On.RoR2.PlayerCharacterMasterController.OnBodyStart?.Invoke(self => { }, this);
    }

    public class NetworkUser : MonoBehaviour
    {
        internal static readonly List<NetworkUser> instancesList = new List<NetworkUser>();
        public static readonly ReadOnlyCollection<NetworkUser> readOnlyInstancesList = instancesList.AsReadOnly();
        public PlayerCharacterMasterController masterController;
        public NetworkConnection connectionToClient;

        // As the game's OnEnable does.
        public NetworkUser() => instancesList.Add(this);
    }

    public class GlobalEventManager : MonoBehaviour
    {
        /// <summary>
        /// The orig here is empty, unlike the game's OnHitEnemy, which applies on-hit item effects,
        /// so only the hooks act on a hit.
        /// </summary>
        public void OnHitEnemy(DamageInfo damageInfo, GameObject victim) => On.RoR2.GlobalEventManager.OnHitEnemy?.Invoke((self, info, enemy) => { }, this, damageInfo, victim);
    }

    public struct PickupIndex
    {
        public ItemIndex itemIndex;
    }

    public static class PickupCatalog
    {
        public static PickupIndex FindPickupIndex(ItemIndex itemIndex) => new PickupIndex { itemIndex = itemIndex };
    }

    public static class PickupDropletController
    {
        // The game would spawn the droplet.
        public static void CreatePickupDroplet(PickupIndex pickupIndex, Vector3 position, Vector3 velocity) => Debug.Log($"Pickup of item {(int)pickupIndex.itemIndex} dropped at {position}, velocity {velocity}");
    }
}

namespace RoR2.Networking
{
    public class GameNetworkManager
    {
        public void OnServerDisconnect(NetworkConnection conn)
        {
            // The leaving player's NetworkUser leaves the list, as in the game.
            On.RoR2.Networking.GameNetworkManager.orig_OnServerDisconnect orig = (self, c) => NetworkUser.instancesList.RemoveAll(user => user.connectionToClient == c);
            if (On.RoR2.Networking.GameNetworkManager.OnServerDisconnect == null) orig(this, conn);
            else On.RoR2.Networking.GameNetworkManager.OnServerDisconnect(orig, this, conn);
        }
    }
}
