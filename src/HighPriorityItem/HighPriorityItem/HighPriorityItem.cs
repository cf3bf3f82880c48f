/*
 * Registers a Tier 2 item for Risk of Rain 2 whose holders deal bonus damage to any enemy a player
 * currently has pinged. Awake loads an embedded asset bundle, registers it as a resource provider
 * so the item's icon and model paths resolve, builds and registers the ItemDef, and installs three
 * game hooks. The hit hook reads a cached array of players' PingerControllers. That cache is
 * refilled whenever a player body starts or a client disconnects, and on demand when a hit finds
 * it empty. Logging and hotkeys run only while the debug flag is set.
 */
using System;
using System.Collections.Generic;
using BepInEx;
using UnityEngine;
using UnityEngine.Networking;
using RoR2;
using RoR2.Networking;
using R2API;
using R2API.Utils;
using System.Reflection;
using System.IO;

namespace HighPriorityItem
{
    [BepInDependency("com.bepis.r2api")]
    [BepInPlugin("com.telrato.HighPriorityItem", "High Priority", "0.5.0")]
    [R2APISubmoduleDependency(nameof(ItemAPI), nameof(ItemDropAPI), nameof(LanguageAPI),nameof(ResourcesAPI))]

    public class HighPriorityItem : BaseUnityPlugin
    {
        /// <summary>
        /// The provider is registered under this prefix minus its trailing colon, so the asset
        /// paths below carry the full prefix to be looked up through it.
        /// </summary>
        const string ModPrefix = "@highpriority:";
        const string PrefabPath = ModPrefix + "Assets/highpriority/highpriority_mesh.prefab";
        const string IconPath = ModPrefix + "Assets/highpriority/highpriority_icon.png";
        /// <summary>
        /// Static so the hit hook can read the item's index after ItemAPI has registered the
        /// definition.
        /// </summary>
        static ItemDef myItemDef = null;
        GameObject myItemPrefab = null;
        /// <summary>
        /// Reassigned for every controller in the hit loop: it holds the hit enemy only when that
        /// controller's ping targets it, and null otherwise.
        /// </summary>
        GameObject currentEnemy = null;
        /// <summary>
        /// Holds the PingerController of every user whose master has one. It is empty before the
        /// first fetch and null after a fetch that found none.
        /// </summary>
        PingerController[] pingerControllers;
        /// <summary>
        /// Bonus fraction per stack: a 100-damage hit with 3 stacks adds 100 * 0.05 * 3 = 15
        /// damage.
        /// </summary>
        const float BaseDamageMultiplier = 0.05f;
        /// <summary>
        /// Gates every log call, the hotkeys in Update and the extra debug hook.
        /// </summary>
        bool debug = false;

        public void Awake()
        {
            // Load the AssetBundle
            using (Stream assetStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("HighPriorityItem.highpriority"))
            {

                // Reads the bundle from the resource embedded in this assembly, so the bundle must
                // be compiled into the DLL under that name.
                AssetBundle assetBundle = AssetBundle.LoadFromStream(assetStream);
                AssetBundleResourcesProvider provider = new AssetBundleResourcesProvider(ModPrefix.TrimEnd(':'), assetBundle);
                ResourcesAPI.AddProvider(provider);
                // Loaded directly only so it can be logged; the ItemDef refers to the model
                // through PrefabPath instead.
                myItemPrefab = assetBundle.LoadAsset<GameObject>("Assets/highpriority/highpriority_mesh.prefab");

                MyLog(myItemPrefab);
            }

            // Create a new ItemDef
            ItemDef newItemDef = new ItemDef();

            newItemDef.name = "HighPriority";
            newItemDef.nameToken = "High Priority";
            newItemDef.pickupToken = "Pinged enemies take more damage.";
            newItemDef.descriptionToken = "Pinged enemies receive <style=cIsUtility>+5%</style> extra damage. <style=cStack>(+5% per stack)</style>";
            newItemDef.loreToken = "W.I.P";
            newItemDef.tags = new[]{ItemTag.Damage, ItemTag.OnKillEffect};
            newItemDef.tier = ItemTier.Tier2;

            // Gets the icon from the provided .png
            newItemDef.pickupIconPath = IconPath;

            // Sets the prefab the model to our newly created prefab
            newItemDef.pickupModelPath = PrefabPath;

            // Whether or not the item can be removed. Added this just in case I change it to a boss item
            newItemDef.canRemove = true;

            // Whether or not the item is hidden
            newItemDef.hidden = false;

            // Stored before ItemAPI.Add so that registration and later lookups share the same
            // definition object.
            myItemDef = newItemDef;
            AddTokens();

            // Instantiate the default ItemDisplayRules
            ItemDisplayRuleDict itemDisplayRules = new ItemDisplayRuleDict(null);

            // Gives the modded ItemDef to the ItemAPI while providing our DisplayRules.
            // CustomItem acts as a container to hold the ItemDef and the ItemDisplayRules together.
            ItemAPI.Add(new CustomItem(myItemDef, itemDisplayRules));


            //Fetch the PingerController
            pingerControllers = new PingerController[0];

            if (debug)
            {
                On.RoR2.Networking.GameNetworkManager.OnClientConnect += (orig, self, conn) =>
                {
                };
            }
            // The hit hook applies the bonus, and the other two hooks keep the controller cache
            // current as players spawn or leave.
            On.RoR2.GlobalEventManager.OnHitEnemy += GlobalEventManager_OnHitEnemy;
            On.RoR2.Networking.GameNetworkManager.OnServerDisconnect += GameNetworkManager_OnServerDisconnect;
            On.RoR2.PlayerCharacterMasterController.OnBodyStart += PlayerCharacterMasterController_OnBodyStart;

        }

        /// <summary>
        /// Applies the bonus after the game's normal on-hit processing. For each cached controller
        /// whose ping targets the hit enemy, it deals a separate extra hit, so two players pinging
        /// the same enemy double the bonus.
        /// </summary>
        private void GlobalEventManager_OnHitEnemy(On.RoR2.GlobalEventManager.orig_OnHitEnemy orig, GlobalEventManager self, DamageInfo damageInfo, GameObject enemy)
        {
            // The original runs first, so the game's usual on-hit effects are not delayed or
            // skipped by the bonus logic.
            orig.Invoke(self, damageInfo, enemy);
            // Hits with no attacker object get no bonus.
            if (damageInfo.attacker)
            {
                var attackerBody = damageInfo.attacker.GetComponent<CharacterBody>();
                if (attackerBody.inventory)
                {
                    var itemCount = attackerBody.inventory.GetItemCount(myItemDef.itemIndex);
                    if (itemCount > 0)
                    {
                        // The cache is fetched on demand. If the fetch finds no controllers, the
                        // field is left null, no bonus is applied and the next hit tries again.
                        if (pingerControllers == null || pingerControllers.Length == 0)
                        {
                            MyLog("Looks like the PingerController Array is empty...", 1);
                            if (!FetchPingControllers(out pingerControllers)) return;
                        }
                        foreach (PingerController i in pingerControllers)
                        {
                            var pingGO = i.currentPing.targetGameObject;
                            currentEnemy = enemy.Equals(pingGO) ? pingGO : null;
                            if (currentEnemy)
                            {
                                // Copies attacker, position and crit from the triggering hit,
                                // scales its damage by stacks, and marks the bonus hit with the
                                // WeakPointHit damage type.
                                var bonusDamageInfo = new DamageInfo { attacker = damageInfo.attacker, position = damageInfo.position, crit = damageInfo.crit, damage = damageInfo.damage * BaseDamageMultiplier * itemCount, damageType = DamageType.WeakPointHit };
                                currentEnemy.GetComponent<HealthComponent>().TakeDamage(bonusDamageInfo);
                            }

                        }
                    }
                }
            }
        }

        /// <summary>
        /// Refreshes after the original handler runs, so controllers of a departing user are
        /// dropped from the cache.
        /// </summary>
        private void GameNetworkManager_OnServerDisconnect(On.RoR2.Networking.GameNetworkManager.orig_OnServerDisconnect orig, GameNetworkManager self, NetworkConnection conn)
        {
            orig.Invoke(self, conn);
            FetchPingControllers(out pingerControllers);
            MyLog("A Player Disconnected \b", 1);
        }

        /// <summary>
        /// Each new player body triggers a refetch, which brings newly spawned players' controllers
        /// into the cache.
        /// </summary>
        private void PlayerCharacterMasterController_OnBodyStart(On.RoR2.PlayerCharacterMasterController.orig_OnBodyStart orig, PlayerCharacterMasterController self)
        {
            orig.Invoke(self);
            FetchPingControllers(out pingerControllers);
        }

        /// <summary>
        /// Walks every NetworkUser and collects the PingerController on its master controller,
        /// skipping users without one. It returns true with the array only when at least one
        /// controller is found; with no users or no controllers, it sets the array to null and
        /// returns false.
        /// </summary>
        private bool FetchPingControllers(out PingerController[] pc)
        {
            if (NetworkUser.readOnlyInstancesList.Count > 0)
            {
                List<PingerController> tempPC = new List<PingerController>();
                //GetComponent for each NetworkUser
                MyLog("Going through the list of Users:");
                foreach (NetworkUser i in NetworkUser.readOnlyInstancesList)
                {
                    if (i.masterController)
                    {
                        MyLog(i.masterController, 1);
                        var tempPingerController = i.masterController.GetComponent<PingerController>();
                        if (tempPingerController) tempPC.Add(tempPingerController);
                        else MyLog("User doesn't have a PingerController", 2);
                    }
                }
                if (tempPC.Count > 0)
                {
                    pc = tempPC.ToArray();
                    return true;
                }
                MyLog("Looks like nobody connected!", 2);
            }
            pc = null;
            return false;
        }

        /// <summary>
        /// A logType of 0 logs plain text, 1 logs a warning and 2 logs an error. Any other value
        /// prints nothing, and nothing prints while debug is off.
        /// </summary>
        private void MyLog(object message, int logType = 0)
        {
            if (debug)
            {
                switch (logType)
                {
                    //Plain text
                    case 0:
                        Debug.Log(message);
                        break;
                    //Warn
                    case 1:
                        Debug.LogWarning(message);
                        break;
                    //Error
                    case 2:
                        Debug.LogError(message);
                        break;
                }
            }
        }

        /// <summary>
        /// Debug hotkeys: F2 drops the item, F3 lists the cached controllers and F4 forces a
        /// refetch.
        /// </summary>
        public void Update()
        {
            if (debug)
            {


                // To test if spawning the item actually works I used F2 to spawn an item in from of the player.
                if (Input.GetKeyDown(KeyCode.F2))
                {
                    // This gets the player position and moves it forward
                    Transform playerTransform = PlayerCharacterMasterController.instances[0].master.GetBodyObject().transform;
                    // The item spawns at the first registered player's body position and is
                    // launched along that body's facing direction with speed 20.
                    PickupDropletController.CreatePickupDroplet(PickupCatalog.FindPickupIndex(myItemDef.itemIndex), playerTransform.position, playerTransform.forward * 20f);

                }

                //Show the content of the Pingcontroller array
                if (Input.GetKeyDown(KeyCode.F3))
                {
                    foreach (PingerController i in pingerControllers)
                    {
                        MyLog(i, 1);
                    }
                }

                //Force fetch the pinger controllers
                if (Input.GetKeyDown(KeyCode.F4))
                {
                    FetchPingControllers(out pingerControllers);
                }
            }
        }

        private void AddTokens()
        {
            // A convenience method for adding tokens
            // Tokens are used with the Language class (which I didn't use here)
            LanguageAPI.Add("HIGHPRIORITY_NAME_TOKEN", "High Priority");
            // These keys are registered with LanguageAPI, while the ItemDef tokens set in Awake
            // hold literal text.
            LanguageAPI.Add("HIGHPRIORITY_PICKUP", "Pinged enemies take more damage.");
            LanguageAPI.Add("HIGHPRIORITY_DESC", "Pinged enemies receive <style=cIsUtility>+5%</style> extra damage. <style=cStack>(+5% per stack)</style>.");
            LanguageAPI.Add("HIGHPRIORITY_LORE", "I will come up with some logical lore later!");
        }
    }

}
