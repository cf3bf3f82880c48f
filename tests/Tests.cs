/*
 * Drives the plugin through Program's helpers and checks four things: what Awake registers, the
 * extra damage on pinged enemies, when the ping list is fetched again, and the F2 debug drop. All
 * tests share the plugin that Program loads once. They also share the static player lists, where
 * every Join stays until a disconnect. So each test makes fresh enemies and reads only their
 * health.
 */
using System;
using System.IO;
using System.Reflection;
using R2API;
using RoR2;
using RoR2.Networking;
using UnityEngine;
using Xunit;
using static Program;

// Program loads the plugin once: the stand-ins keep their registrations in static state, as the game does.
public class Tests
{
    [Fact]
    public void AwakeRegistersTheItemTokensAndProvider()
    {
        Assert.Equal("HighPriority", Item.name);
        Assert.Equal(ItemTier.Tier2, Item.tier);
        Assert.NotEqual(ItemIndex.None, Item.itemIndex);
        Assert.Equal(new[] { "HIGHPRIORITY_NAME_TOKEN", "HIGHPRIORITY_PICKUP", "HIGHPRIORITY_DESC", "HIGHPRIORITY_LORE" }, LanguageAPI.tokens.Keys);
        Assert.True(ResourcesAPI.providers.ContainsKey("@highpriority"));
    }

    [Fact]
    public void OnlyAPingedEnemyHitByAHolderTakesTheBonus()
    {
        GameObject pinged = Enemy(), unpinged = Enemy(), holder = Attacker(3);
        Join(pinged);
        Join(pinged);
        // Both players ping the same enemy, so the test expects the holder's hit of 100 to cost
        // 100 + 2 × 3 × 5 = 130.
        Hit(holder, pinged, 100f);
        // Each ping adds 5% x 3 stacks.
        Assert.Equal(1000 - 130, Health(pinged), 3);

        // No bonus is expected on an unpinged enemy, from zero stacks or from a null attacker, so
        // pinged falls by just 200.
        Hit(holder, unpinged, 100f);
        Hit(Attacker(0), pinged, 100f);
        Hit(null, pinged, 100f);
        Assert.Equal(900, Health(unpinged), 3);
        Assert.Equal(1000 - 130 - 200, Health(pinged), 3);
    }

    [Fact]
    public void PingListIsFetchedWhenABodyStartsAndWhenAPlayerLeaves()
    {
        GameObject enemy = Enemy(), holder = Attacker(1);
        Join(Enemy());
        // Fills the plugin's list before the second player joins.
        Hit(holder, Enemy(), 100f);
        var second = Join(enemy);
        Hit(holder, enemy, 100f);
        Assert.Equal(1000 - 105, Health(enemy), 3);

        new GameNetworkManager().OnServerDisconnect(second.connectionToClient);
        Hit(holder, enemy, 100f);
        Assert.Equal(1000 - 205, Health(enemy), 3);
    }

    [Fact]
    public void F2DropsTheItemInFrontOfTheFirstPlayerWhenDebugIsOn()
    {
        Plugin.GetType().GetField("debug", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(Plugin, true);
        Join(Enemy());
        // instances[0] is the first controller made in the process, which is another test's player
        // if that test ran first.
        var body = PlayerCharacterMasterController.instances[0].master.GetBodyObject().transform;
        body.position = new Vector3 { x = 1, y = 2, z = 3 };
        body.forward = new Vector3 { z = 1 };
        var log = new StringWriter();
        Console.SetOut(log);
        Input.keysDown.Add(KeyCode.F2);
        Plugin.Update();
        Input.keysDown.Clear();
        Assert.Contains($"Pickup of item {(int)Item.itemIndex} dropped at (1, 2, 3), velocity (0, 0, 20)", log.ToString());
    }
}
