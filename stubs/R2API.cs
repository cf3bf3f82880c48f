// Small working replacement for R2API, the modding API: it keeps what the plugin registers.
using System;
using System.Collections.Generic;
using RoR2;
using UnityEngine;

namespace R2API
{
    public static class ItemAPI
    {
        public static readonly List<CustomItem> items = new List<CustomItem>();

        public static void Add(CustomItem item)
        {
            item.ItemDef.itemIndex = (ItemIndex)items.Count;
            items.Add(item);
        }
    }

    public class CustomItem
    {
        public readonly ItemDef ItemDef;
        public readonly ItemDisplayRuleDict ItemDisplayRules;

        public CustomItem(ItemDef itemDef, ItemDisplayRuleDict itemDisplayRules)
        {
            ItemDef = itemDef;
            ItemDisplayRules = itemDisplayRules;
        }
    }

    public class ItemDisplayRuleDict
    {
        /// <summary>
        /// The rules passed in are dropped here, while R2API's ItemDisplayRuleDict keeps them.
        /// </summary>
        public ItemDisplayRuleDict(params object[] defaultRules)
        {
        }
    }

    public static class ItemDropAPI
    {
    }

    public static class LanguageAPI
    {
        public static readonly Dictionary<string, string> tokens = new Dictionary<string, string>();

        public static void Add(string token, string text) => tokens[token] = text;
    }

    public class AssetBundleResourcesProvider
    {
        public readonly string ModPrefix;
        public readonly AssetBundle AssetBundle;

        public AssetBundleResourcesProvider(string modPrefix, AssetBundle assetBundle)
        {
            ModPrefix = modPrefix;
            AssetBundle = assetBundle;
        }
    }

    public static class ResourcesAPI
    {
        public static readonly Dictionary<string, AssetBundleResourcesProvider> providers = new Dictionary<string, AssetBundleResourcesProvider>();

        public static void AddProvider(AssetBundleResourcesProvider provider) => providers[provider.ModPrefix] = provider;
    }
}

namespace R2API.Utils
{
    public class R2APISubmoduleDependency : Attribute
    {
        /// <summary>
        /// This ignores the names given, while in R2API this attribute picks which submodules load.
        /// </summary>
        public R2APISubmoduleDependency(params string[] submodules)
        {
        }
    }
}
