/*
 * Creates the game's data assets in code as ScriptableObject instances. Fill gives a DataFactory
 * its power-up, upgrade-card and cart-skin lists, and Enemy builds one enemy kind's data when
 * asked. Each table row goes through a small maker (Pow, Card, Skin, Foe) that copies its
 * arguments into fresh fields and attaches Sprites named by Art. Skin also builds a small
 * GameObject tree and hands it to Engine.MakePrefab. No state is kept between calls, so each call
 * yields new objects that share nothing with earlier ones.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using P = PowerupData.POWERUP_ID;
using C = UpgradeCardData.CARD_ID;
using F = UpgradeCardData.CARD_FACE;
using E = GlobalData.Gnomepedia.EnemyType;
using S = EnemyData.EnemySpeed;
using Cur = GlobalData.Currencies.Type;

/// <summary>The game's data assets, made in code (fresh on each call; nothing compares them by identity).</summary>
public static class DataAssets
{
    /// <summary>Fills the data factory's lists (power-ups, upgrade cards, cart skins).</summary>
    public static void Fill(DataFactory factory)
    {
        // Fill assigns new lists rather than appending, so calling it twice leaves only the second
        // call's instances in the factory.
        factory.powerUpList = PowerUps();
        factory.upgradeCardsList = Cards();
        // Skin's arguments are id, gold cost, gem cost; for example, "ID_CART_MUSHROOM" costs 800
        // gold and 5 gems, and the default cart costs neither.
        factory.cartSkinList = new List<CartSkinData> {
            Skin("ID_CART_DEFAULT", 0, 0), Skin("ID_CART_BARREL", 300, 0), Skin("ID_CART_LOG", 600, 0),
            Skin("ID_CART_MUSHROOM", 800, 5), Skin("ID_CART_PUMPKIN", 1200, 10) };
    }

    // Each power-up CageControls carries out: id, name, description id, type, gold cost, charges used, cooldown.
    static List<PowerupData> PowerUps()
    {
        // Every power-up row is one of these two types; the short local names keep the table
        // readable.
        const PowerupData.POWERUP_TYPE O = PowerupData.POWERUP_TYPE.OFFENSIVE, D = PowerupData.POWERUP_TYPE.DEFENSIVE;
        // Rows follow Pow's parameter order. For example, the Wind Boomerang row gives coinCost
        // 700, charges 2 and cooldown 1f, and Slow Time has the longest cooldown, 5f.
        return new List<PowerupData> {
            Pow(P.MAGIC_MISSILE, "Magic Missile", "ID_POW_DESC_MAGIC_MISSILES", O, 0, 1, 0.5f),
            Pow(P.POWER_BURST, "Power Burst", "ID_POW_DESC_POWER_BURST", O, 0, 1, 0.5f),
            Pow(P.FLAME_THROW, "Flame Throw", "ID_POW_DESC_FLAME_THROW", O, 0, 1, 0.5f),
            Pow(P.ELECTRO_ORB, "Electro Orb", "ID_POW_DESC_ELECTRO_ORB", O, 400, 1, 0.5f),
            Pow(P.WIND_BLADE, "Wind Blade", "ID_POW_DESC_WIND_BLADE", O, 500, 1, 0.5f),
            Pow(P.WIND_BOOMERANG, "Wind Boomerang", "ID_POW_DESC_WIND_BOOMERANG", O, 700, 2, 1f),
            Pow(P.MAGIC_MISSILE_II, "Magic Missile II", "ID_POW_DESC_MAGIC_MISSILES_II", O, 800, 2, 0.5f),
            Pow(P.CHAIN_LIGHTNING, "Chain Lightning", "ID_POW_DESC_CHAIN_LIGHTNING", O, 1000, 2, 1f),
            Pow(P.MAGIC_MISSILE_III, "Magic Missile III", "ID_POW_DESC_MAGIC_MISSILES_III", O, 1500, 3, 0.5f),
            Pow(P.HEAL, "Repair", "ID_POW_DESC_REPAIR", D, 0, 1, 1f),
            Pow(P.RESTOCK, "Resupply", "ID_POW_DESC_RESUPPLY", D, 0, 1, 1f),
            Pow(P.CURE, "Cure", "ID_POW_DESC_CURE", D, 0, 1, 1f),
            Pow(P.SHELL, "Shell", "ID_POW_DESC_SHELL", D, 300, 1, 1f),
            Pow(P.BARRIER, "Barrier", "ID_POW_DESC_BARRIER", D, 400, 1, 1f),
            Pow(P.SLOW_TIME, "Slow Time", "ID_POW_DESC_SLOW_TIME", D, 600, 2, 5f),
            Pow(P.SHELL_II, "Shell II", "ID_POW_DESC_SHELL_II", D, 800, 2, 1f),
            Pow(P.BARRIER_II, "Barrier II", "ID_POW_DESC_BARRIER_II", D, 900, 2, 1f),
            Pow(P.SHELL_III, "Shell III", "ID_POW_DESC_SHELL_III", D, 1500, 3, 1f),
            Pow(P.BARRIER_III, "Barrier III", "ID_POW_DESC_BARRIER_III", D, 1600, 3, 1f) };
    }

    /// <summary>
    /// Copies each argument into its field and derives three sprites from the display name: "Shell
    /// II" gives icon "Shell II icon", thumbnail "Shell II thumbnail" and inGame "Shell II".
    /// </summary>
    static PowerupData Pow(P id, string name, string desc, PowerupData.POWERUP_TYPE type, int gold, int charges, float cooldown)
    {
        // ScriptableObjects are made through CreateInstance rather than a constructor, as Unity
        // requires.
        PowerupData d = ScriptableObject.CreateInstance<PowerupData>();
        d.id = id; d.powerUpName = name; d.descriptionID = desc; d.type = type;
        d.coinCost = gold; d.charges = charges; d.cooldown = cooldown;
        d.icon = Art(name + " icon"); d.thumbnail = Art(name + " thumbnail"); d.inGame = Art(name);
        return d;
    }

    // Each card whose effect the code applies, grouped by face: id, face, gold, repair kits, supply crates.
    static List<UpgradeCardData> Cards()
    {
        // Rows give id, face, gold, repair kits, supply crates; for example, SHELL_10_PERCENT
        // costs 600 gold, 2 repair kits and 1 supply crate.
        return new List<UpgradeCardData> {
            Card(C.ARMOR_PLUS_5, F.FILIPO, 200, 1, 0), Card(C.ARMOR_PLUS_10, F.FILIPO, 500, 2, 0),
            Card(C.ARMOR_PLUS_20, F.FILIPO, 1000, 4, 0), Card(C.SHELL_10_PERCENT, F.FILIPO, 600, 2, 1),
            Card(C.SHELL_15_PERCENT, F.FILIPO, 1200, 3, 2),
            Card(C.POW_SLOT_PLUS_20, F.RETHOS, 200, 0, 1), Card(C.POW_SLOT_PLUS_30, F.RETHOS, 500, 0, 2),
            Card(C.POW_SLOT_PLUS_50, F.RETHOS, 1000, 1, 3), Card(C.RED_CHARGE_UP, F.RETHOS, 400, 1, 1),
            Card(C.BLUE_CHARGE_UP, F.RETHOS, 400, 1, 1), Card(C.ALL_CHARGE_UP, F.RETHOS, 1200, 2, 2),
            Card(C.BARN_PLUS_10, F.ATHOS, 200, 0, 1), Card(C.BARN_PLUS_30, F.ATHOS, 1000, 0, 4),
            Card(C.RESTOCK_15_PERCENT, F.ATHOS, 600, 1, 2), Card(C.RESTOCK_25_PERCENT, F.ATHOS, 1200, 2, 3),
            Card(C.BOW_N_ARROW, F.KIKI, 500, 1, 1), Card(C.FIRE_ARROWS, F.KIKI, 1200, 2, 2),
            Card(C.CATAPULT, F.MONOM, 600, 1, 1), Card(C.CATAPULT_II, F.MONOM, 1400, 2, 2),
            Card(C.RED_SPAWN_UP, F.MOSHA, 300, 1, 0), Card(C.RED_SPAWN_UP_PLUS, F.MOSHA, 800, 2, 1),
            Card(C.BLUE_SPAWN_UP, F.MOSHA, 300, 0, 1), Card(C.BLUE_SPAWN_UP_PLUS, F.MOSHA, 800, 1, 2),
            Card(C.RECHARGE_25, F.MOSHA, 400, 1, 1), Card(C.RECHARGE_50, F.MOSHA, 900, 2, 2),
            Card(C.BETTER_RECHARGE, F.MOSHA, 1500, 3, 3),
            Card(C.CALTROPS, F.KOOKAI, 300, 1, 0), Card(C.MORE_CALTROPS, F.KOOKAI, 700, 2, 1),
            Card(C.LOADS_OF_CALTROPS, F.KOOKAI, 1200, 3, 2), Card(C.BEAR_TRAPS, F.KOOKAI, 1500, 3, 3) };
    }

    static UpgradeCardData Card(C id, F face, int gold, int kits, int crates)
    {
        UpgradeCardData d = ScriptableObject.CreateInstance<UpgradeCardData>();
        // The crates argument is stored as supplyKitCost.
        d.id = id; d.face = face; d.coinCost = gold; d.repairKitCost = kits; d.supplyKitCost = crates;
        // The card's sprite is named after the enum member's text, e.g. "CATAPULT_II".
        d.cardImage = Art(id.ToString());
        return d;
    }

    /// <summary>A skin: its prefab holds a CartSkin with its three anchors; its icon is a plain image.</summary>
    static CartSkinData Skin(string name, int gold, int gems)
    {
        CartSkinData d = ScriptableObject.CreateInstance<CartSkinData>();
        // d.name is the asset's object name, here the skin's id string.
        d.name = name; d.coinCost = gold; d.gemCost = gems;
        GameObject cart = Build.Go(name);
        CartSkin skin = cart.AddComponent<CartSkin>();
        // Build.Set finds these fields by exact name through CartSkin's class chain. A misspelled
        // name makes Build.Field throw an ArgumentException. Each anchor is an empty child at the
        // cart's origin.
        foreach (string anchor in new[] { "playerAnchor", "particleEffectsAnchor", "shellSource" })
            Build.Set(skin, anchor, Build.Go(anchor, cart).transform);
        Build.Go("sprite", cart).AddComponent<SpriteRenderer>();
        // The finished cart tree, holding the CartSkin, its three anchors and a sprite child, is
        // passed to Engine.MakePrefab, and the result becomes the skin's prefab.
        d.prefab = Engine.MakePrefab(cart);
        // The icon is a separate object holding only an Image, made into its own prefab.
        GameObject icon = Build.Go(name + " icon");
        icon.AddComponent<Image>();
        d.icon = Engine.MakePrefab(icon);
        return d;
    }

    /// <summary>The data of each enemy kind (fresh each call): name, score, speed, traits, loot.</summary>
    public static EnemyData Enemy(E type)
    {
        // Each case passes name, description suffix, score, speed, life, resources stolen,
        // shielded, attacks, builder and flying. Suffixes are not unique: SAND shares GREEN's and
        // EAGRETT shares WINGRIDER's. Any kind without its own case, COUNT included, gets the
        // Shaman Berserker data from default.
        switch (type)
        {
            case E.GREEN: return Foe(type, "Green Gnome", "GREEN", 10, S.NORMAL, 1, 1, false, false, false, false);
            case E.BLUE: return Foe(type, "Blue Gnome", "BLUE", 15, S.SLOW, 2, 1, false, false, false, false);
            case E.RED: return Foe(type, "Red Gnome", "RED", 20, S.FAST, 1, 2, false, false, false, false);
            case E.ENGINEER: return Foe(type, "Engineer", "ENGINEER", 30, S.SLOW, 1, 0, false, false, true, false);
            case E.VANGUARD: return Foe(type, "Vanguard", "VANGUARD", 40, S.SLOW, 3, 1, true, false, false, false);
            case E.ALCHEMIST: return Foe(type, "Alchemist", "ALCHEMIST", 35, S.NORMAL, 1, 0, false, true, false, false);
            case E.TINKER: return Foe(type, "Tinker", "TINKER", 30, S.NORMAL, 1, 0, false, false, true, false);
            case E.SAND: return Foe(type, "Sand Gnome", "GREEN", 15, S.NORMAL, 1, 1, false, false, false, false);
            case E.BUCCANEER: return Foe(type, "Buccaneer", "BUCCANEER", 25, S.NORMAL, 2, 1, false, false, false, false);
            case E.PIRATE: return Foe(type, "Pirate Captain", "PIRATE_CAPTAIN", 60, S.SLOW, 4, 2, false, true, false, false);
            case E.MAGE: return Foe(type, "Mage", "MAGE", 50, S.SLOW, 2, 0, false, true, false, false);
            case E.BLUEGREEN: return Foe(type, "Buckler", "BUCKLER", 25, S.SLOW, 1, 1, true, false, false, false);
            case E.BOMBER: return Foe(type, "Bomber", "BOMBER", 40, S.NORMAL, 1, 0, false, true, false, false);
            case E.AXEMAN: return Foe(type, "Axeman", "AXEMAN", 35, S.NORMAL, 2, 0, false, true, false, false);
            case E.EAGRETT: return Foe(type, "Eagrett", "WINGRIDER", 20, S.VERY_FAST, 1, 0, false, true, false, true);
            case E.WINGRIDER: return Foe(type, "Wingrider", "WINGRIDER", 30, S.FAST, 1, 1, false, false, false, true);
            case E.WINGRIDER_AXEMAN: return Foe(type, "Wingrider Axeman", "WINGRIDER_AXEMAN", 45, S.FAST, 2, 0, false, true, false, true);
            case E.ORANGE: return Foe(type, "Orange Gnome", "ORANGE", 20, S.VERY_FAST, 1, 1, false, false, false, false);
            case E.SCAVENGER: return Foe(type, "Scavenger", "SCAVENGER", 35, S.NORMAL, 1, 2, false, true, false, false);
            case E.SHAMAN_HEALER: return Foe(type, "Shaman Healer", "SHAMAN_HEALER", 50, S.VERY_SLOW, 2, 0, false, false, true, false);
            default: return Foe(type, "Shaman Berserker", "SHAMAN_BERSERKER", 50, S.VERY_SLOW, 2, 0, false, false, true, false);
        }
    }

    static EnemyData Foe(E type, string name, string desc, int score, S speed, int life, int steals, bool shielded, bool attacks, bool builder, bool flying)
    {
        EnemyData d = ScriptableObject.CreateInstance<EnemyData>();
        // The description id is the suffix with "ID_ENEMY_DESC_" in front, e.g.
        // "ID_ENEMY_DESC_MAGE".
        d.enemyType = type; d.name = name; d.descriptionTextID = "ID_ENEMY_DESC_" + desc;
        // The steals argument becomes resourceDamage.
        d.score = score; d.speed = speed; d.life = life; d.resourceDamage = steals;
        d.shielded = shielded; d.flying = flying; d.icon = Art(name);
        // attacks sets attackInAir and picks an attackCount of 3 or 0. LevelPrefabs.Foe replaces
        // the rate, force and projectile for attackers that do not fly.
        d.attackSettings = new EnemyData.AttackSettings { attackInAir = attacks, groundAttackSpot = "", attackRate = 0.5f, attackCount = attacks ? 3 : 0, attackForce = new Vector2(-20, 20) };
        d.buildSettings = new EnemyData.BuildSettings { builder = builder };
        // Gold loot is half the score by integer division, with chance 1f; score 35 gives 17 gold.
        // Gems come at 0.02, repair kits and stock crates at 0.05 each, one of each per drop.
        d.lootTable = new List<EnemyData.LootTable> {
            Loot(Cur.GOLD, score / 2, 1f), Loot(Cur.GEM, 1, 0.02f), Loot(Cur.REPAIRKIT, 1, 0.05f), Loot(Cur.STOCKCRATE, 1, 0.05f) };
        return d;
    }

    static EnemyData.LootTable Loot(Cur item, int amount, float chance)
    {
        return new EnemyData.LootTable { item = item, amount = amount, chance = chance };
    }

    /// <summary>
    /// Art gives a bare Sprite that carries only a name.
    /// </summary>
    static Sprite Art(string name) { return new Sprite { name = name }; }
}
