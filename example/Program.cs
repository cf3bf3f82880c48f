// Does the game's part: loads the plugin as BepInEx does, then plays one fight.
using System;
using R2API;
using RoR2;
using RoR2.Networking;
using UnityEngine;
using UnityEngine.Networking;

public static class Program
{
    /// <summary>
    /// Static initializers run in textual order, so Load, and with it the plugin's Awake, finishes
    /// before Item reads the first entry recorded by ItemAPI.Add; with nothing registered, items[0]
    /// throws while Program initializes.
    /// </summary>
    public static readonly HighPriorityItem.HighPriorityItem Plugin = Load();
    public static readonly ItemDef Item = ItemAPI.items[0].ItemDef;
    /// <summary>
    /// One GlobalEventManager serves every Hit, and its OnHitEnemy passes each hit to whatever hook
    /// is set on On.RoR2.GlobalEventManager.OnHitEnemy.
    /// </summary>
    static readonly GlobalEventManager Events = new GameObject().AddComponent<GlobalEventManager>();

    public static void Main(string[] args)
    {
        // With no arguments this plays one stack and 100 damage; a non-numeric argument makes
        // Parse throw.
        var stacks = args.Length > 0 ? int.Parse(args[0]) : 1;
        var damage = args.Length > 1 ? float.Parse(args[1]) : 100f;
        Console.WriteLine($"Registered {Item.name}, {Item.tier}, item index {(int)Item.itemIndex}");

        GameObject enemyA = Enemy(), enemyB = Enemy(), attacker = Attacker(stacks);
        var player = Join(enemyA);
        Hit(attacker, enemyA, damage);
        Hit(attacker, enemyB, damage);
        Console.WriteLine($"Health of pinged enemy A: {Health(enemyA)}, of enemy B: {Health(enemyB)}");

        // With no hook set, this removes the NetworkUser holding that connection from
        // NetworkUser.instancesList; a set hook gets that removal as orig. A is then hit with its
        // pinging player gone.
        new GameNetworkManager().OnServerDisconnect(player.connectionToClient);
        Hit(attacker, enemyA, damage);
        Console.WriteLine($"The player left; A hit again: {Health(enemyA)}");
    }

    static HighPriorityItem.HighPriorityItem Load()
    {
        // BepInEx puts the plugin on a GameObject, then Unity calls Awake.
        var plugin = new GameObject().AddComponent<HighPriorityItem.HighPriorityItem>();
        plugin.Awake();
        return plugin;
    }

    public static GameObject Enemy()
    {
        var enemy = new GameObject();
        enemy.AddComponent<HealthComponent>().health = 1000f;
        return enemy;
    }

    public static float Health(GameObject enemy) => enemy.GetComponent<HealthComponent>().health;

    public static GameObject Attacker(int stacks)
    {
        var attacker = new GameObject();
        // The chained assignment adds one Inventory and also stores it as the body's inventory, so
        // both ways of reaching it give the same object.
        var inventory = attacker.AddComponent<CharacterBody>().inventory = attacker.AddComponent<Inventory>();
        inventory.GiveItem(Item.itemIndex, stacks);
        return attacker;
    }

    // A player joins, pinging the enemy, and the player's body starts.
    public static NetworkUser Join(GameObject pinged)
    {
        var master = new GameObject();
        var controller = master.AddComponent<PlayerCharacterMasterController>();
        controller.master = master.AddComponent<CharacterMaster>();
        controller.master.bodyInstanceObject = new GameObject();
        // currentPing is a field holding a struct, so this sets the target in place; through a
        // property the assignment would not compile.
        master.AddComponent<PingerController>().currentPing.targetGameObject = pinged;
        var user = new GameObject().AddComponent<NetworkUser>();
        user.masterController = controller;
        user.connectionToClient = new NetworkConnection();
        // OnBodyStart comes last, once the user, controller, master, body and ping are all linked,
        // so a hook on it sees this player complete.
        controller.OnBodyStart();
        return user;
    }

    // A hit deals its own damage, then the game calls OnHitEnemy.
    public static void Hit(GameObject attacker, GameObject enemy, float damage)
    {
        var damageInfo = new DamageInfo { attacker = attacker, damage = damage };
        enemy.GetComponent<HealthComponent>().TakeDamage(damageInfo);
        Events.OnHitEnemy(damageInfo, enemy);
    }
}
