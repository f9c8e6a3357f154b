/*
 * Holds the game's whole persistent state in static nested sections (currencies, player stats,
 * maps, power-up loadouts and unlocks, upgrade cards, cart skins, bestiary locks, settings) and
 * moves it to and from one binary save file. Initialize must run first: it creates the shared
 * gameSaveData container and has every section fill in its defaults through Reset.
 * LoadFromSaveData deserializes the file and copies it into gameSaveData, then lets each section
 * whose block is marked loaded overwrite its defaults. StoreToSaveData runs the reverse path: each
 * section packs itself into its data block, often as "!"-separated strings, and the container is
 * serialized back. Settings is the exception and lives in PlayerPrefs instead of the file.
 */
using UnityEngine;
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;
using System.Collections.Generic;

public class GlobalData
{
    #region PRIVATE VARIABLES
    /// <summary>
    /// One container shared by every nested section. Their LoadFromData and SaveToData methods read
    /// and write their own dataBlock slot directly, so every one of them needs Initialize to have
    /// run first.
    /// </summary>
    private static GameSaveData gameSaveData;
    /// <summary>
    /// Kept equal to PlayerStats.mapId, because every write to it goes through SelectMapId.
    /// </summary>
    private static MapTable.MAP_ID selectedMapId;
    /// <summary>
    /// Makes Initialize run once. Later calls neither recreate gameSaveData nor wipe state, so use
    /// Reset to restore defaults.
    /// </summary>
    private static bool initialized = false;
    #endregion 

    /* Mapid is saved also for leaderboard query */
    public static void SelectMapId(MapTable.MAP_ID mapId)
    {
        // Writes both copies together so the selected map and the map id in the player-stats save
        // block cannot drift apart. MapInfo.Initialize and PlayerStats.LoadFromData both go
        // through here.
        selectedMapId = mapId;
        GlobalData.PlayerStats.mapId = mapId;
    }

    public static MapTable.MAP_ID GetSelectedMapId()
    {
        return selectedMapId;
    }
    
    #region PUBLIC METHODS
    /// <summary>
    /// Sets up the shared container and then the defaults. A second call returns at once, so state
    /// already loaded or changed is not reset by a repeated Initialize.
    /// </summary>
    public static void Initialize()
    {
        if (initialized == true)
            return;

        initialized = true;
        // The container must exist before any section's LoadFromData or SaveToData runs. Reset
        // itself does not touch it, so it is safe to create here first.
        gameSaveData = new GameSaveData();
        gameSaveData.InitializeData();

        Reset();
    }

    /// <summary>
    /// Restores every section to its built-in defaults without touching the save file or
    /// gameSaveData. LoadFromSaveData relies on this: any block that is missing or not loaded
    /// simply leaves these defaults in place.
    /// </summary>
    public static void Reset()
    {
        GlobalData.Currencies.Initialize();
        // PlayerStats is set up before ActiveUpgrades. That works only because
        // PlayerStats.Initialize resets with applyUpgrades false; passing true would iterate
        // ActiveUpgrades.cardIdList before it is created on the first run.
        GlobalData.PlayerStats.Initialize();
        GlobalData.Settings.Initialize();
        GlobalData.MapInfo.Initialize();
        GlobalData.PowerLoadOut.Initialize();
        GlobalData.PowerUpInventory.Initialize();
        GlobalData.Gnomepedia.Initialize();

        GlobalData.UpgradeCardsInventory.Initialize();
        GlobalData.ActiveUpgrades.Initialize();

        GlobalData.CartSkins.Initialize();
    }

    /// <summary>
    /// Loads the save file over the current state and needs Initialize to have been called. With no
    /// file, every section keeps whatever it already holds and only Settings is refreshed. Each
    /// section is gated separately, so a file missing some blocks still restores the rest.
    /// </summary>
    public static void LoadFromSaveData()
    {
        if(File.Exists(Application.persistentDataPath + "/gamesavedata.gmw"))
        {
            BinaryFormatter bf = new BinaryFormatter();
            // The binder below limits which types the formatter may create while reading the file.
            bf.Binder = new SaveDataBinder();

            using (FileStream fs = File.Open(Application.persistentDataPath + "/gamesavedata.gmw", FileMode.Open))
            {
                // Nothing here catches errors. A corrupt file, a binder rejection or a failed cast
                // throws out of this method, and the section loads below are then skipped.
                GameSaveData gsd = (GameSaveData)bf.Deserialize(fs);
                gameSaveData.ImportGameSaveData(gsd);
            }
            // Runs after the import and before any loaded flag is read, so the checks below see
            // the flags as it leaves them.
            gameSaveData.TestDataBlocks();

            // Each section copies from its block only when that block's loaded flag is set;
            // otherwise the defaults from Reset stay.
            if( gameSaveData.dataBlock[(int) GameSaveData.DataBlockId.CURRENCIES].loaded)
                GlobalData.Currencies.LoadFromData();

            if( gameSaveData.dataBlock[(int) GameSaveData.DataBlockId.PLAYER_STATS].loaded)
                GlobalData.PlayerStats.LoadFromData();

            if( gameSaveData.dataBlock[(int) GameSaveData.DataBlockId.MAP_COUNT].loaded )
                GlobalData.MapInfo.LoadFromData();

            if(gameSaveData.dataBlock[(int) GameSaveData.DataBlockId.POWERUPS_LOADOUT].loaded)
                GlobalData.PowerLoadOut.LoadFromData();

            if(gameSaveData.dataBlock[(int) GameSaveData.DataBlockId.GNOMEPEDIA_COUNTER].loaded)
                GlobalData.Gnomepedia.LoadFromData();

            if(gameSaveData.dataBlock[(int) GameSaveData.DataBlockId.POWERUPS_INVENTORY].loaded)
                GlobalData.PowerUpInventory.LoadFromData();

            if(gameSaveData.dataBlock[(int) GameSaveData.DataBlockId.UPGRADE_CARD_INVENTORY].loaded)
                GlobalData.UpgradeCardsInventory.LoadFromData();

            // Order matters here. ApplyUpgrades runs after PlayerStats.LoadFromData and overwrites
            // the saved maxLife, maxStock, orb counts and slot cap with defaults plus the active
            // cards. It then clamps the loaded life, stock and charges to the new limits.
            if(gameSaveData.dataBlock[(int) GameSaveData.DataBlockId.ACTIVE_UPGRADES].loaded) {
                GlobalData.ActiveUpgrades.LoadFromData();
                GlobalData.ActiveUpgrades.ApplyUpgrades();
            }

            if(gameSaveData.dataBlock[(int) GameSaveData.DataBlockId.CART_SKINS].loaded) {
                GlobalData.CartSkins.LoadFromData();
            }
        }

        /* This is stored in PlayerPrefs so dont worry if it doesnt exist in gameSaveData */
        GlobalData.Settings.LoadFromData();
    }

    /// <summary>
    /// The save file may only hold the save data's own types; any other type stops the load.
    /// </summary>
    private sealed class SaveDataBinder : SerializationBinder
    {
        /// <summary>
        /// The only types the save file may name: the container, its DataBlock and Entry types, and
        /// arrays of each.
        /// </summary>
        static readonly Type[] saveTypes = { typeof(GameSaveData), typeof(GameSaveData.DataBlock), typeof(GameSaveData.DataBlock[]),
            typeof(GameSaveData.Entry), typeof(GameSaveData.Entry[]) };

        /// <summary>
        /// Matches on the full type name only and ignores the assembly name. Any name not in the
        /// list throws SerializationException, which ends the Deserialize call in LoadFromSaveData.
        /// </summary>
        public override Type BindToType(string assemblyName, string typeName)
        {
            foreach (Type t in saveTypes)
            {
                if (t.FullName == typeName)
                    return t;
            }
            throw new SerializationException("Unexpected type in save data: " + typeName);
        }
    }

    /// <summary>
    /// Every section packs itself into gameSaveData whether or not it was loaded, and the whole
    /// container is then written. Settings.SaveToData goes to PlayerPrefs rather than to a data
    /// block.
    /// </summary>
    public static void StoreToSaveData()
    {
        /* Shortcut */
        /* Put all classes back into datablock */
        GlobalData.Settings.SaveToData();
        GlobalData.Currencies.SaveToData();
        GlobalData.PlayerStats.SaveToData();
        GlobalData.MapInfo.SaveToData();
        GlobalData.PowerLoadOut.SaveToData();
        GlobalData.Gnomepedia.SaveToData();
        GlobalData.PowerUpInventory.SaveToData();
        GlobalData.UpgradeCardsInventory.SaveToData();
        GlobalData.ActiveUpgrades.SaveToData();
        GlobalData.CartSkins.SaveToData();

        // No binder is set for writing. Deserialization later accepts only the types listed in
        // SaveDataBinder, so any new field type added to the saved graph must also be added there.
        BinaryFormatter bf = new BinaryFormatter();
        FileStream fs = File.Open(Application.persistentDataPath + "/gamesavedata.gmw", FileMode.OpenOrCreate);
        bf.Serialize(fs, gameSaveData);
        fs.Close();
    }

    /// <summary>
    /// Removes the stored settings keys, resets the tutorial and deletes the save file. In-memory
    /// state is left as it is; call Reset to return the running game to defaults.
    /// </summary>
    public static void DeleteSaveData()
    {
        GlobalData.Settings.DeleteData();
        Tutorial.ResetTutorial();

        if(File.Exists(Application.persistentDataPath + "/gamesavedata.gmw"))
            File.Delete(Application.persistentDataPath + "/gamesavedata.gmw");
    }

    #endregion

    #region PUBLIC CLASSES

    /// <summary>
    /// Balances for each currency kind, indexed by the Type enum. They are kept within 0..MAX_VALUE
    /// by SetCurrencyAmount.
    /// </summary>
    public class Currencies
    {
        public enum Type
        {
            GOLD, GEM, REPAIRKIT, STOCKCRATE, MAP_BADGE, COUNT
        }

        /// <summary>
        /// One slot per Type value before COUNT, so five slots (GOLD through MAP_BADGE). Initialize
        /// recreates the array and sets all balances to zero.
        /// </summary>
        private static long[] currency;

        /// <summary>
        /// Upper bound applied on every change made through SetCurrencyAmount, AddCurrency or
        /// DeductCurrency.
        /// </summary>
        public const long MAX_VALUE = 9999999;

        public static void Initialize()
        {
            currency = new long[(int) Type.COUNT];
        }

        /// <summary>
        /// Goes through SetCurrencyAmount, so the sum is clamped. With a balance of 9999990, adding
        /// 20 stores 9999999 and returns false.
        /// </summary>
        public static bool AddCurrency(Type type, long amount)
        {
            return SetCurrencyAmount(type, currency[(int) type] + amount);
        }

        public static bool DeductCurrency(Type type, long amount)
        {
            return SetCurrencyAmount(type, currency[(int) type] - amount);
        }

        /// <summary>
        /// The value is always written, clamped to 0..MAX_VALUE, and false only means clamping
        /// happened. For example, setting -15 stores 0 and returns false, so a caller that deducts
        /// must check the balance first if a short payment should be refused.
        /// </summary>
        public static bool SetCurrencyAmount(Type type, long amount)
        {
            currency[(int) type] = amount;

            if (currency[(int) type] > MAX_VALUE)
            {
                /* Out of range, normalize it to MAX_VALUE */
                currency[(int) type] = MAX_VALUE;
                return false;
            }
            else if (currency[(int) type] < 0)
            {
                currency[(int) type] = 0;
                return false;
            }

            return true;
        }

        public static long GetCurrency(Type type)
        {
            return currency[(int) type];
        }

        /// <summary>
        /// Copies the block's entries into the slots by position. The entry count must not exceed
        /// the five slots, and values read here bypass the MAX_VALUE and zero clamp.
        /// </summary>
        public static void LoadFromData()
        {
            {
                for (int i = 0; i < gameSaveData.dataBlock[(int) GameSaveData.DataBlockId.CURRENCIES].getCount(); i++)
                {
                    currency[i] = Convert.ToInt64(gameSaveData.dataBlock[(int) GameSaveData.DataBlockId.CURRENCIES].getEntry(i));
                }
            }
        }

        /// <summary>
        /// Writes one decimal string per slot in Type order, which is the order LoadFromData reads
        /// them back.
        /// </summary>
        public static void SaveToData()
        {
            /* Stand Alone Implementation */
            int typeCount = (int) Type.COUNT;
            gameSaveData.dataBlock[(int) GameSaveData.DataBlockId.CURRENCIES].Initialize(typeCount);

            for (int i = 0; i < typeCount; i++)
            {
                gameSaveData.dataBlock[(int) GameSaveData.DataBlockId.CURRENCIES].setEntry(i, currency[i].ToString());
            }
        }
    }

    /// <summary>
    /// Current run state (life, stock, wave, score, held power-ups) plus limits that ActiveUpgrades
    /// recomputes. Type gives each value's fixed entry index in the PLAYER_STATS block.
    /// </summary>
    public class PlayerStats
    {
        public enum Type
        {
            MAX_LIFE, MAX_STOCK, LIFE, STOCK, MAP_ID, WAVE, SCORE, 
            OFFENSIVE_POWER, OFFENSIVE_POWER_AMMO, DEFENSIVE_POWER, DEFENSIVE_POWER_AMMO,
            DIFFICULTY_MODIFIER, RED_ORB_COLLECT, BLUE_ORB_COLLECT, POWERUP_SLOTS_CAP, COUNT
        }

        /// <summary>
        /// Start values for the limits. ApplyUpgrades resets them to these defaults before adding
        /// card bonuses.
        /// </summary>
        public static float maxLife = GameConstants.CART_ARMOR_DEFAULT, maxStock = GameConstants.BARN_STOCK_DEFAULT;

        public static float life, stock;

        /// <summary>
        /// Index 0 is the offensive power-up and index 1 the defensive one, as SaveToData and
        /// LoadFromData store them. Both arrays are created with length 2 by Initialize.
        /// </summary>
        public static PowerupData.POWERUP_ID[] powerUp;
        public static int[] powerCharges;
        public int cartSkin;

        public static MapTable.MAP_ID mapId;
        public static int currentWave;
        public static long score;

        public static int difficultyModifier;

        public static int offensivePowerUpOrbCount;
        public static int defensivePowerUpOrbCount;

        public static int powerUpSlotsCap;

        /// <summary>
        /// Amount is a fraction of maxLife, capped at maxLife. With maxLife 80 and amount 0.25,
        /// life rises by 20. Nothing stops a negative amount from lowering life.
        /// </summary>
        public static void Repair(float amount)
        {
            life += maxLife * amount;
            if(life > maxLife)
                life = maxLife;
        }

        public static void Resupply(float amount)
        {
            stock += maxStock * amount;
            if(stock > maxStock)
                stock = maxStock;
        }

        /// <summary>
        /// Starts a map run: wave 1, zero score, full life and stock, empty power-up slots and
        /// default orb counts and cap. Initialize must have created powerUp and powerCharges first.
        /// </summary>
        public static void ResetMapProgress(bool applyUpgrades)
        {
            currentWave = 1;
            score = 0;
            life = maxLife;
            stock = maxStock;

            powerUp[0] = PowerupData.POWERUP_ID.NONE;
            powerUp[1] = PowerupData.POWERUP_ID.NONE;

            powerCharges[0] = 0;
            powerCharges[1] = 0;

            difficultyModifier = 0;

            offensivePowerUpOrbCount = GameConstants.POWERUP_COLLECT_CHARGE_DEFAULT;
            defensivePowerUpOrbCount = GameConstants.POWERUP_COLLECT_CHARGE_DEFAULT;

            powerUpSlotsCap = GameConstants.POWERUP_CAP_DEFAULT;

            // When true, ApplyUpgrades replaces the just-set defaults for limits and orb counts
            // with the values from the active cards. Life and stock keep the old maxLife and
            // maxStock and are only clamped down to the new limits.
            if(applyUpgrades)
                GlobalData.ActiveUpgrades.ApplyUpgrades();
        }

        /// <summary>
        /// A float ratio of life to maxLife; 30 of 120 gives 0.25. A maxLife of 0 yields infinity
        /// or NaN rather than an exception.
        /// </summary>
        public static float LifePercent()
        {
            return life / maxLife;
        }

        public static float StockPercent()
        {
            return stock / maxStock;
        }
        
        /// <summary>
        /// Allocates the two power-up slots and resets the run without upgrades, because
        /// ActiveUpgrades may not be initialized yet during Reset.
        /// </summary>
        public static void Initialize()
        {
            powerUp = new PowerupData.POWERUP_ID[2];
            powerCharges = new int[2];
            ResetMapProgress(false);
        }

        /// <summary>
        /// Reads every value by its Type index. SaveToData always writes all COUNT entries, so the
        /// indices line up. The map id also passes through SelectMapId so the selected map follows
        /// the save.
        /// </summary>
        public static void LoadFromData()
        {
            /* Extract data from gameSaveData */
            maxLife = gameSaveData.dataBlock[(int) GameSaveData.DataBlockId.PLAYER_STATS].getFloatEntry((int) Type.MAX_LIFE);
            maxStock = gameSaveData.dataBlock[(int) GameSaveData.DataBlockId.PLAYER_STATS].getFloatEntry((int) Type.MAX_STOCK);
            life = gameSaveData.dataBlock[(int) GameSaveData.DataBlockId.PLAYER_STATS].getFloatEntry((int) Type.LIFE);
            stock = gameSaveData.dataBlock[(int) GameSaveData.DataBlockId.PLAYER_STATS].getFloatEntry((int) Type.STOCK);

            mapId = (MapTable.MAP_ID) gameSaveData.dataBlock[(int) GameSaveData.DataBlockId.PLAYER_STATS].getIntEntry((int) Type.MAP_ID);

            /* Mapid is saved also for leaderboard query */
            GlobalData.SelectMapId(mapId);
            
            currentWave = gameSaveData.dataBlock[(int) GameSaveData.DataBlockId.PLAYER_STATS].getIntEntry((int) Type.WAVE);
            score = gameSaveData.dataBlock[(int) GameSaveData.DataBlockId.PLAYER_STATS].getLongEntry((int) Type.SCORE);

            powerUp[0] = (PowerupData.POWERUP_ID) gameSaveData.dataBlock[(int) GameSaveData.DataBlockId.PLAYER_STATS].getIntEntry((int) Type.OFFENSIVE_POWER);
            powerCharges[0] = gameSaveData.dataBlock[(int) GameSaveData.DataBlockId.PLAYER_STATS].getIntEntry((int) Type.OFFENSIVE_POWER_AMMO);

            powerUp[1] = (PowerupData.POWERUP_ID) gameSaveData.dataBlock[(int) GameSaveData.DataBlockId.PLAYER_STATS].getIntEntry((int) Type.DEFENSIVE_POWER);
            powerCharges[1] = gameSaveData.dataBlock[(int) GameSaveData.DataBlockId.PLAYER_STATS].getIntEntry((int) Type.DEFENSIVE_POWER_AMMO);

            difficultyModifier = gameSaveData.dataBlock[(int) GameSaveData.DataBlockId.PLAYER_STATS].getIntEntry((int) Type.DIFFICULTY_MODIFIER);

            offensivePowerUpOrbCount = gameSaveData.dataBlock[(int) GameSaveData.DataBlockId.PLAYER_STATS].getIntEntry((int) Type.RED_ORB_COLLECT);
            defensivePowerUpOrbCount = gameSaveData.dataBlock[(int) GameSaveData.DataBlockId.PLAYER_STATS].getIntEntry((int) Type.BLUE_ORB_COLLECT);

            powerUpSlotsCap = gameSaveData.dataBlock[(int) GameSaveData.DataBlockId.PLAYER_STATS].getIntEntry((int) Type.POWERUP_SLOTS_CAP);
        }

        /// <summary>
        /// Rebuilds the block with COUNT entries and stores each value as a string at its Type
        /// index. Enums are stored as their integer values.
        /// </summary>
        public static void SaveToData()
        {
            int typeCount = (int) Type.COUNT;

            gameSaveData.dataBlock[(int) GameSaveData.DataBlockId.PLAYER_STATS].Initialize(typeCount);

            gameSaveData.dataBlock[(int) GameSaveData.DataBlockId.PLAYER_STATS].setEntry((int) Type.MAX_LIFE, maxLife.ToString());
            gameSaveData.dataBlock[(int) GameSaveData.DataBlockId.PLAYER_STATS].setEntry((int) Type.MAX_STOCK, maxStock.ToString());
            gameSaveData.dataBlock[(int) GameSaveData.DataBlockId.PLAYER_STATS].setEntry((int) Type.LIFE, life.ToString());
            gameSaveData.dataBlock[(int) GameSaveData.DataBlockId.PLAYER_STATS].setEntry((int) Type.STOCK, stock.ToString());

            gameSaveData.dataBlock[(int) GameSaveData.DataBlockId.PLAYER_STATS].setEntry((int) Type.MAP_ID, ((int)mapId).ToString());

            gameSaveData.dataBlock[(int) GameSaveData.DataBlockId.PLAYER_STATS].setEntry((int) Type.WAVE, currentWave.ToString());
            gameSaveData.dataBlock[(int) GameSaveData.DataBlockId.PLAYER_STATS].setEntry((int) Type.SCORE, score.ToString());

            gameSaveData.dataBlock[(int) GameSaveData.DataBlockId.PLAYER_STATS].setEntry((int) Type.OFFENSIVE_POWER, ((int)powerUp[0]).ToString());
            gameSaveData.dataBlock[(int) GameSaveData.DataBlockId.PLAYER_STATS].setEntry((int) Type.OFFENSIVE_POWER_AMMO, powerCharges[0].ToString());

            gameSaveData.dataBlock[(int) GameSaveData.DataBlockId.PLAYER_STATS].setEntry((int) Type.DEFENSIVE_POWER, ((int)powerUp[1]).ToString());
            gameSaveData.dataBlock[(int) GameSaveData.DataBlockId.PLAYER_STATS].setEntry((int) Type.DEFENSIVE_POWER_AMMO, powerCharges[1].ToString());

            gameSaveData.dataBlock[(int) GameSaveData.DataBlockId.PLAYER_STATS].setEntry((int) Type.DIFFICULTY_MODIFIER, difficultyModifier.ToString());

            gameSaveData.dataBlock[(int) GameSaveData.DataBlockId.PLAYER_STATS].setEntry((int) Type.RED_ORB_COLLECT, offensivePowerUpOrbCount.ToString());
            gameSaveData.dataBlock[(int) GameSaveData.DataBlockId.PLAYER_STATS].setEntry((int) Type.BLUE_ORB_COLLECT, defensivePowerUpOrbCount.ToString());

            gameSaveData.dataBlock[(int) GameSaveData.DataBlockId.PLAYER_STATS].setEntry((int) Type.POWERUP_SLOTS_CAP, powerUpSlotsCap.ToString());
        }
    }

    /// <summary>
    /// Power-up slots equipped for use, three offensive and three defensive, stored in
    /// POWERUPS_LOADOUT as one "!"-terminated id list per side.
    /// </summary>
    public class PowerLoadOut
    {
        public enum Type { OFFENSIVE_LOADOUT, DEFENSIVE_LOADOUT, COUNT}

        public static PowerupData.POWERUP_ID[] offensiveLoadOut;
        public static PowerupData.POWERUP_ID[] defensiveLoadOut;

        private const int LOADOUT_COUNT = 3;

        public static void Initialize()
        {
            offensiveLoadOut = new PowerupData.POWERUP_ID[LOADOUT_COUNT];
            defensiveLoadOut = new PowerupData.POWERUP_ID[LOADOUT_COUNT];
            offensiveLoadOut[0] = PowerupData.POWERUP_ID.MAGIC_MISSILE;
            offensiveLoadOut[1] = PowerupData.POWERUP_ID.POWER_BURST;
            offensiveLoadOut[2] = PowerupData.POWERUP_ID.FLAME_THROW;
            defensiveLoadOut[0] = PowerupData.POWERUP_ID.HEAL;
            defensiveLoadOut[1] = PowerupData.POWERUP_ID.RESTOCK;
            defensiveLoadOut[2] = PowerupData.POWERUP_ID.CURE;
        }

        /// <summary>
        /// Each side becomes its integer ids, each followed by "!"; the ids 4, 7 and 9 would give
        /// "4!7!9!". Type indexes the two entries.
        /// </summary>
        public static void SaveToData()
        {
            int id_count = 2; // Offensive & Defensive
            string query = string.Empty;
            gameSaveData.dataBlock[(int) GameSaveData.DataBlockId.POWERUPS_LOADOUT].Initialize(id_count);

            foreach (PowerupData.POWERUP_ID id in offensiveLoadOut)
            {
                query += ((int)id).ToString() + "!";
            }

            gameSaveData.dataBlock[(int) GameSaveData.DataBlockId.POWERUPS_LOADOUT].setEntry((int) Type.OFFENSIVE_LOADOUT, query);

            query = string.Empty;

            foreach (PowerupData.POWERUP_ID id in defensiveLoadOut)
            {
                query += ((int)id).ToString() + "!";
            }

            gameSaveData.dataBlock[(int) GameSaveData.DataBlockId.POWERUPS_LOADOUT].setEntry((int) Type.DEFENSIVE_LOADOUT, query);
        }

        /// <summary>
        /// Reads exactly LOADOUT_COUNT ids per side. Extra ids are ignored, fewer raise
        /// IndexOutOfRangeException, and non-numeric text raises FormatException.
        /// </summary>
        public static void LoadFromData()
        {
            int id_count = LOADOUT_COUNT;
            string unpackData = gameSaveData.dataBlock[(int) GameSaveData.DataBlockId.POWERUPS_LOADOUT].getEntry((int) Type.OFFENSIVE_LOADOUT);
            string[] splitdata = unpackData.Split(new string[]{"!"}, StringSplitOptions.RemoveEmptyEntries);

            for (int i = 0; i < id_count; i++)
            {
                offensiveLoadOut[i] = (PowerupData.POWERUP_ID)Convert.ToInt32(splitdata[i]);
            }

            unpackData = gameSaveData.dataBlock[(int) GameSaveData.DataBlockId.POWERUPS_LOADOUT].getEntry((int) Type.DEFENSIVE_LOADOUT);
            splitdata = unpackData.Split(new string[]{"!"}, StringSplitOptions.RemoveEmptyEntries);

            for (int i = 0; i < id_count; i++)
            {
                defensiveLoadOut[i] = (PowerupData.POWERUP_ID)Convert.ToInt32(splitdata[i]);
            }
        }
    }

    /* Unlocked Powerups in store */
    public class PowerUpInventory
    {
        /* Store the powerup IDs in arrays */

        public class PowerUpList
        {
            /* Store those powerup IDs HERE */
            public PowerupData.POWERUP_ID[] powerUpID;

            /// <summary>
            /// Length of the id array made by the parameterless constructor.
            /// </summary>
            private const int DEFAULT_POWERUP_COUNT = 3;

            /* Primary count is a global reference count */
            public int count;

            /// <summary>
            /// Starts with three empty id slots.
            /// </summary>
            public PowerUpList()
            {
                Initialize(DEFAULT_POWERUP_COUNT);
            }

            /// <summary>
            /// Replaces the array with a new one of length c, dropping any ids held before, and
            /// records c in count.
            /// </summary>
            public void Initialize(int c)
            {
                count = c;
                powerUpID = new PowerupData.POWERUP_ID[count];
            }
        }

        /// <summary>
        /// Entry indices in the POWERUPS_INVENTORY block: 0 for the offensive list and 1 for the
        /// defensive list.
        /// </summary>
        public enum Type { OFFENSIVE, DEFENSIVE, COUNT }

        /// <summary>
        /// Unlocked power-ups per side. Membership in the list is what IsPowerupLocked tests.
        /// </summary>
        public static List<PowerupData.POWERUP_ID> offensivePowerUp;
        public static List<PowerupData.POWERUP_ID> defensivePowerUp;

        /// <summary>
        /// The three starting power-ups per side are unlocked by default, the same ones
        /// PowerLoadOut equips.
        /// </summary>
        public static void Initialize()
        {
            offensivePowerUp = new List<PowerupData.POWERUP_ID>();
            defensivePowerUp = new List<PowerupData.POWERUP_ID>();

            offensivePowerUp.Add(PowerupData.POWERUP_ID.MAGIC_MISSILE);
            offensivePowerUp.Add(PowerupData.POWERUP_ID.POWER_BURST);
            offensivePowerUp.Add(PowerupData.POWERUP_ID.FLAME_THROW);

            defensivePowerUp.Add(PowerupData.POWERUP_ID.HEAL);
            defensivePowerUp.Add(PowerupData.POWERUP_ID.RESTOCK);
            defensivePowerUp.Add(PowerupData.POWERUP_ID.CURE);
        }

        /// <summary>
        /// Any type other than OFFENSIVE goes to the defensive list. No duplicate check is made, so
        /// unlocking twice stores the id twice and the save lists it twice.
        /// </summary>
        public static void UnlockPowerup(PowerupData.POWERUP_TYPE type, PowerupData.POWERUP_ID id)
        {
            if(type == PowerupData.POWERUP_TYPE.OFFENSIVE)
                offensivePowerUp.Add(id);
            else
                defensivePowerUp.Add(id);
        }

        /// <summary>
        /// Locked means absent from the list for the given side.
        /// </summary>
        public static bool IsPowerupLocked(PowerupData.POWERUP_TYPE type, PowerupData.POWERUP_ID id)
        {
            if(type == PowerupData.POWERUP_TYPE.OFFENSIVE)
                return !offensivePowerUp.Contains(id);
            else
                return !defensivePowerUp.Contains(id);
        }

        /// <summary>
        /// Packs each list as its ids, each followed by "!", in list order.
        /// </summary>
        public static void SaveToData()
        {
            int id_count = (int) Type.COUNT;
            string query = string.Empty;
            gameSaveData.dataBlock[(int) GameSaveData.DataBlockId.POWERUPS_INVENTORY].Initialize(id_count);

            foreach (PowerupData.POWERUP_ID id in offensivePowerUp)
            {
                query += ((int)id).ToString() + "!";
            }

            gameSaveData.dataBlock[(int) GameSaveData.DataBlockId.POWERUPS_INVENTORY].setEntry((int) Type.OFFENSIVE, query);

            query = string.Empty;

            foreach (PowerupData.POWERUP_ID id in defensivePowerUp)
            {
                query += ((int)id).ToString() + "!";
            }

            gameSaveData.dataBlock[(int) GameSaveData.DataBlockId.POWERUPS_INVENTORY].setEntry((int) Type.DEFENSIVE, query);
        }

        /// <summary>
        /// An empty or missing-value entry splits to no ids, so that side keeps its current list
        /// (the defaults after Reset). Otherwise the side is cleared and rebuilt from the saved
        /// ids.
        /// </summary>
        public static void LoadFromData()
        {
            int id_count = 0;

            string unpackData = gameSaveData.dataBlock[(int) GameSaveData.DataBlockId.POWERUPS_INVENTORY].getEntry((int) Type.OFFENSIVE);
            string[] splitdata = unpackData.Split(new string[]{"!"}, StringSplitOptions.RemoveEmptyEntries);

            id_count = splitdata.Length;

            // Clearing only when ids were found means a blank entry never leaves a side with
            // nothing unlocked.
            if(id_count > 0)
                offensivePowerUp.Clear();

            for (int i = 0; i < id_count; i++)
            {
                offensivePowerUp.Add((PowerupData.POWERUP_ID)Convert.ToInt32(splitdata[i]));
            }


            unpackData = gameSaveData.dataBlock[(int) GameSaveData.DataBlockId.POWERUPS_INVENTORY].getEntry((int) Type.DEFENSIVE);
            splitdata = unpackData.Split(new string[]{"!"}, StringSplitOptions.RemoveEmptyEntries);

            id_count = splitdata.Length;

            if(id_count > 0)
                defensivePowerUp.Clear();

            for (int i = 0; i < id_count; i++)
            {
                defensivePowerUp.Add((PowerupData.POWERUP_ID)Convert.ToInt32(splitdata[i]));
            }
        }
    }

    /// <summary>
    /// Upgrade cards the player has unlocked, kept only as ids for lock checks. The whole list goes
    /// into entry 0 of the UPGRADE_CARD_INVENTORY block.
    /// </summary>
    public class UpgradeCardsInventory
    {
        public static List<UpgradeCardData.CARD_ID> cardIdList;

        public static void Initialize()
        {
            cardIdList = new List<UpgradeCardData.CARD_ID>();
            /* No actual card data is stored here. All this does is inform the shop to unlock something
             * new for purchase */
        }

        /// <summary>
        /// No duplicate check is made; an id added twice is saved twice.
        /// </summary>
        public static void UnlockUpgrade(UpgradeCardData.CARD_ID id)
        {
            cardIdList.Add(id);
        }

        public static bool IsUpgradeLocked(UpgradeCardData.CARD_ID id)
        {
            return !cardIdList.Contains(id);
        }


        /// <summary>
        /// One entry holding every id, each followed by "!".
        /// </summary>
        public static void SaveToData()
        {
            int nPayload = 1; // Single list contents
            string unpackData = string.Empty;

            gameSaveData.dataBlock[(int) GameSaveData.DataBlockId.UPGRADE_CARD_INVENTORY].Initialize(nPayload);

            foreach (UpgradeCardData.CARD_ID id in cardIdList)
            {
                unpackData += ((int)id).ToString() + "!";
            }

            gameSaveData.dataBlock[(int) GameSaveData.DataBlockId.UPGRADE_CARD_INVENTORY].setEntry(0, unpackData);
        }

        /// <summary>
        /// Same scheme as the power-up lists: a blank entry keeps the current list, otherwise the
        /// list is replaced by the saved ids.
        /// </summary>
        public static void LoadFromData()
        {
            int nPayload = 0;

            string unpackData = gameSaveData.dataBlock[(int) GameSaveData.DataBlockId.UPGRADE_CARD_INVENTORY].getEntry(0);
            string[] splitdata = unpackData.Split(new string[]{"!"}, StringSplitOptions.RemoveEmptyEntries);

            nPayload = splitdata.Length;

            if(nPayload > 0)
                cardIdList.Clear();

            for (int i = 0; i < nPayload; i++)
            {
                cardIdList.Add((UpgradeCardData.CARD_ID) Convert.ToInt32(splitdata[i]));
            }
        }

    }

    /// <summary>
    /// Equipped upgrade cards in five fixed slots, with NONE for an empty slot. ApplyUpgrades turns
    /// these cards into PlayerStats limits.
    /// </summary>
    public class ActiveUpgrades
    {
        public static List<UpgradeCardData.CARD_ID> cardIdList;

        /// <summary>
        /// Five NONE entries give slots 0 to 4. The slot methods index the list directly, so the
        /// list must keep this length.
        /// </summary>
        public static void Initialize()
        {
            cardIdList = new List<UpgradeCardData.CARD_ID>();
            cardIdList.Add(UpgradeCardData.CARD_ID.NONE);
            cardIdList.Add(UpgradeCardData.CARD_ID.NONE);
            cardIdList.Add(UpgradeCardData.CARD_ID.NONE);
            cardIdList.Add(UpgradeCardData.CARD_ID.NONE);
            cardIdList.Add(UpgradeCardData.CARD_ID.NONE);
        }

        /// <summary>
        /// Slot must be 0 to 4; List indexing throws ArgumentOutOfRangeException otherwise.
        /// </summary>
        public static void AssignUpgrade(int slot, UpgradeCardData.CARD_ID id)
        {
            cardIdList[slot] = id;
        }

        public static UpgradeCardData.CARD_ID GetUpgradeId(int slot)
        {
            return cardIdList[slot];
        }

        public static bool IsUpgradeActive(UpgradeCardData.CARD_ID id)
        {
            return cardIdList.Contains(id);
        }

        /// <summary>
        /// True when any equipped card other than the exempted id and NONE has the given face. The
        /// exempted id is skipped wherever it appears, so a card can be checked against the others.
        /// </summary>
        public static bool IsUpgradeFaceExist(UpgradeCardData.CARD_FACE face, UpgradeCardData.CARD_ID exempted)
        {
            foreach (UpgradeCardData.CARD_ID id in cardIdList)
            {
                if(id == exempted)
                    continue;

                if(id == UpgradeCardData.CARD_ID.NONE)
                    continue;

                UpgradeCardData cardData = Grid.dataFactory.FindUpgradeCardbyId(id);
                if(cardData.face == face)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Rebuilds orb counts, slot cap, maxLife and maxStock from their GameConstants defaults
        /// and then the equipped cards. Because it starts from defaults each time, calling it twice
        /// gives the same result.
        /// </summary>
        public static void ApplyUpgrades()
        {
            /* Cast rules for duplicates */

            GlobalData.PlayerStats.offensivePowerUpOrbCount = GameConstants.POWERUP_COLLECT_CHARGE_DEFAULT;
            GlobalData.PlayerStats.defensivePowerUpOrbCount = GameConstants.POWERUP_COLLECT_CHARGE_DEFAULT;
            GlobalData.PlayerStats.powerUpSlotsCap = GameConstants.POWERUP_CAP_DEFAULT;
            GlobalData.PlayerStats.maxLife = GameConstants.CART_ARMOR_DEFAULT;
            GlobalData.PlayerStats.maxStock = GameConstants.BARN_STOCK_DEFAULT;

            // Each matching card sets an absolute value instead of adding to the current one, so
            // two cards touching the same stat do not stack and the later slot wins. With
            // ARMOR_PLUS_20 in slot 0 and ARMOR_PLUS_5 in slot 2, maxLife ends at the default plus
            // 5.
            foreach (UpgradeCardData.CARD_ID id in cardIdList)
            {
                switch(id)
                {
                    case UpgradeCardData.CARD_ID.ALL_CHARGE_UP:
                        GlobalData.PlayerStats.offensivePowerUpOrbCount = GameConstants.POWERUP_COLLECT_CHARGE_DEFAULT + 1;
                        GlobalData.PlayerStats.defensivePowerUpOrbCount = GameConstants.POWERUP_COLLECT_CHARGE_DEFAULT + 1;
                        break;
                    case UpgradeCardData.CARD_ID.BLUE_CHARGE_UP:
                        GlobalData.PlayerStats.defensivePowerUpOrbCount = GameConstants.POWERUP_COLLECT_CHARGE_DEFAULT + 1;
                        break;
                    case UpgradeCardData.CARD_ID.RED_CHARGE_UP:
                        GlobalData.PlayerStats.offensivePowerUpOrbCount = GameConstants.POWERUP_COLLECT_CHARGE_DEFAULT + 1;
                        break;
                    case UpgradeCardData.CARD_ID.POW_SLOT_PLUS_20:
                        // Slot caps are the default plus 20, 30 or 50; an empty or unlisted card
                        // leaves the default.
                        GlobalData.PlayerStats.powerUpSlotsCap = GameConstants.POWERUP_CAP_DEFAULT + 20;
                        break;
                    case UpgradeCardData.CARD_ID.POW_SLOT_PLUS_30:
                        GlobalData.PlayerStats.powerUpSlotsCap = GameConstants.POWERUP_CAP_DEFAULT + 30;
                        break;
                    case UpgradeCardData.CARD_ID.POW_SLOT_PLUS_50:
                        GlobalData.PlayerStats.powerUpSlotsCap = GameConstants.POWERUP_CAP_DEFAULT + 50;
                        break;
                    case UpgradeCardData.CARD_ID.ARMOR_PLUS_10:
                        GlobalData.PlayerStats.maxLife = GameConstants.CART_ARMOR_DEFAULT + 10;
                        break;
                    case UpgradeCardData.CARD_ID.ARMOR_PLUS_20:
                        GlobalData.PlayerStats.maxLife = GameConstants.CART_ARMOR_DEFAULT + 20;
                        break;
                    case UpgradeCardData.CARD_ID.ARMOR_PLUS_5:
                        GlobalData.PlayerStats.maxLife = GameConstants.CART_ARMOR_DEFAULT + 5;
                        break;
                    case UpgradeCardData.CARD_ID.BARN_PLUS_10:
                        GlobalData.PlayerStats.maxStock = GameConstants.BARN_STOCK_DEFAULT + 10;
                        break;
                    case UpgradeCardData.CARD_ID.BARN_PLUS_30:
                        GlobalData.PlayerStats.maxStock = GameConstants.BARN_STOCK_DEFAULT + 30;
                        break;
                }
            }
            /* Reapply assigned max armor and stock back to player.
             * From upgrades cards, which may go exceeded to the assigned 
             * base values in the player struct
             */
            GlobalData.PlayerStats.life = Mathf.Clamp(GlobalData.PlayerStats.life, 0, GlobalData.PlayerStats.maxLife);
            // Life and stock are clamped to 0 and the new maxima, so removing an armor card can
            // lower current life.
            GlobalData.PlayerStats.stock = Mathf.Clamp(GlobalData.PlayerStats.stock, 0, GlobalData.PlayerStats.maxStock);

            // Held charges are clamped to the new slot cap, using the integer overload of
            // Mathf.Clamp.
            GlobalData.PlayerStats.powerCharges[0] = Mathf.Clamp(GlobalData.PlayerStats.powerCharges[0], 0, GlobalData.PlayerStats.powerUpSlotsCap);
            GlobalData.PlayerStats.powerCharges[1] = Mathf.Clamp(GlobalData.PlayerStats.powerCharges[1], 0, GlobalData.PlayerStats.powerUpSlotsCap);
        }

        /// <summary>
        /// All five slots, NONE included, are written in slot order as integer ids each followed by
        /// "!".
        /// </summary>
        public static void SaveToData()
        {
            int nPayload = 1; // Single list contents
            string unpackData = string.Empty;

            gameSaveData.dataBlock[(int) GameSaveData.DataBlockId.ACTIVE_UPGRADES].Initialize(nPayload);

            foreach (UpgradeCardData.CARD_ID id in cardIdList)
            {
                unpackData += ((int)id).ToString() + "!";
            }

            gameSaveData.dataBlock[(int) GameSaveData.DataBlockId.ACTIVE_UPGRADES].setEntry(0, unpackData);
        }

        /// <summary>
        /// A normal save holds five ids, so the slot count is restored. A blank entry keeps the
        /// five NONE slots; a list of any other length replaces the slots and changes how many
        /// exist.
        /// </summary>
        public static void LoadFromData()
        {
            int nPayload = 0;

            string unpackData = gameSaveData.dataBlock[(int) GameSaveData.DataBlockId.ACTIVE_UPGRADES].getEntry(0);
            string[] splitdata = unpackData.Split(new string[]{"!"}, StringSplitOptions.RemoveEmptyEntries);

            nPayload = splitdata.Length;

            if(nPayload > 0)
                cardIdList.Clear();

            for (int i = 0; i < nPayload; i++)
            {
                cardIdList.Add((UpgradeCardData.CARD_ID) Convert.ToInt32(splitdata[i]));
            }
        }

    }

    /// <summary>
    /// Unlocked cart skins by name and the one equipped. Entry 0 of the CART_SKINS block holds the
    /// "!"-terminated name list and entry 1 the equipped name.
    /// </summary>
    public class CartSkins
    {
        public static List<string> cartSkinsList;
        public static string cartSkinEquipped;

        public static void Initialize()
        {
            cartSkinsList = new List<string>();
            cartSkinEquipped = "ID_CART_DEFAULT";

            // The default skin starts both equipped and unlocked.
            UnlockCartSkin(cartSkinEquipped);
        }

        public static void UnlockCartSkin(string name)
        {
            cartSkinsList.Add(name);
        }

        public static bool IsCartSkinLocked(string name)
        {
            return !cartSkinsList.Contains(name);
        }


        /// <summary>
        /// Makes no unlocked check here.
        /// </summary>
        public static void EquipCartSkin(string name)
        {
            cartSkinEquipped = name;
        }

        /// <summary>
        /// A name containing "!" would be split into separate names when loaded.
        /// </summary>
        public static void SaveToData()
        {
            int nPayload = 2; // List contents and equipped skin
            string unpackData = string.Empty;

            gameSaveData.dataBlock[(int) GameSaveData.DataBlockId.CART_SKINS].Initialize(nPayload);

            foreach (string name in cartSkinsList)
            {
                unpackData += name + "!";
            }

            gameSaveData.dataBlock[(int) GameSaveData.DataBlockId.CART_SKINS].setEntry(0, unpackData);
            gameSaveData.dataBlock[(int) GameSaveData.DataBlockId.CART_SKINS].setEntry(1, cartSkinEquipped);
        }

        /// <summary>
        /// The list is replaced only when entry 0 has names, and the equipped name only when entry
        /// 1 is non-empty; otherwise the current values stay.
        /// </summary>
        public static void LoadFromData()
        {
            int nPayload = 0;

            string unpackData = gameSaveData.dataBlock[(int) GameSaveData.DataBlockId.CART_SKINS].getEntry(0);
            string[] splitdata = unpackData.Split(new string[]{"!"}, StringSplitOptions.RemoveEmptyEntries);

            nPayload = splitdata.Length;

            if(nPayload > 0)
                cartSkinsList.Clear();

            for (int i = 0; i < nPayload; i++)
            {
                cartSkinsList.Add(splitdata[i]);
            }

            unpackData = gameSaveData.dataBlock[(int) GameSaveData.DataBlockId.CART_SKINS].getEntry(1);

            if(unpackData.Length > 0)
                cartSkinEquipped = unpackData;
        }
    }

    /// <summary>
    /// Per-map lock state and best results for a fixed set of three maps, indexed 0 to 2. The count
    /// goes to MAP_COUNT and the data to the MAPS block.
    /// </summary>
    public class MapInfo
    {
        /* Data we want to save in MapInfo */
        public class MapData
        {
            /// <summary>
            /// New maps start locked with zero bests, as set in Initialize.
            /// </summary>
            public bool locked;
            public long bestScore;
            public int bestWave;

            public void Initialize()
            {
                locked = true;
                bestScore = 0;
                bestWave = 0;
            }

            public void Unlock()
            {
                locked = false;
            }
        }

        /// <summary>
        /// Entry indices in the MAPS block, one packed string per field.
        /// </summary>
        public enum Type { LOCKED, BEST_SCORE, BEST_WAVE, COUNT };

        public static MapData[] mapData;
        public static int mapCount;

        /// <summary>
        /// Only map 0 starts unlocked. The selected map is set to MAP_FREIJAS_BARN, which also sets
        /// PlayerStats.mapId.
        /// </summary>
        public static void Initialize()
        {
            mapCount = 3;

            mapData = new MapData[mapCount];
            for (int i = 0; i < mapData.Length; i++)
            {
                mapData[i] = new MapData();
                mapData[i].Initialize();
            }
            mapData[0].Unlock();

            GlobalData.SelectMapId(MapTable.MAP_ID.MAP_FREIJAS_BARN);
        }

        /// <summary>
        /// Index must be within 0 to mapCount - 1; the array throws otherwise. The same holds for
        /// every index method below.
        /// </summary>
        public static void SetLockStatus(int index, bool status)
        {
            mapData[index].locked = status;
        }

        public static void Unlock(int index)
        {
            mapData[index].Unlock();
        }

        public static bool IsLocked(int index)
        {
            return mapData[index].locked;
        }

        public static void SetBestScore(int index, long score)
        {
            mapData[index].bestScore = score;
        }

        public static void SetBestWave(int index, int wave)
        {
            mapData[index].bestWave = wave;
        }

        public static long GetBestScore(int index)
        {
            return mapData[index].bestScore;
        }

        public static int GetBestWave(int index)
        {
            return mapData[index].bestWave;
        }

        /// <summary>
        /// Reads the saved map count from MAP_COUNT, then that many values from each of the three
        /// MAPS entries. A saved count above 3, or a packed string with fewer values, throws; a
        /// smaller count leaves the remaining maps at their defaults.
        /// </summary>
        public static void LoadFromData()
        {
            int expectedMapCount = gameSaveData.dataBlock[(int) GameSaveData.DataBlockId.MAP_COUNT].getIntEntry(0);
            
            {
                /* Unpack MapData(Lock) string */
                string packedData;
                string unpackData = gameSaveData.dataBlock[(int) GameSaveData.DataBlockId.MAPS].getEntry((int) Type.LOCKED);
                string[] splitdata = unpackData.Split(new string[]{"!"}, StringSplitOptions.RemoveEmptyEntries);
                // Lock values were written by bool.ToString, so Convert.ToBoolean reads back
                // "True" or "False".
                for (int i = 0; i < expectedMapCount; i++)
                {
                    packedData = splitdata[i];
                    SetLockStatus(i, Convert.ToBoolean(packedData));
                }
            }

            {
                /* Unpack MapData(Score) string */
                string packedData;
                string unpackData = gameSaveData.dataBlock[(int) GameSaveData.DataBlockId.MAPS].getEntry((int) Type.BEST_SCORE);
                string[] splitdata = unpackData.Split(new string[]{"!"}, StringSplitOptions.RemoveEmptyEntries);

                for (int i = 0; i < expectedMapCount; i++)
                {
                    packedData = splitdata[i];
                    SetBestScore(i, Convert.ToInt64(packedData));
                }
            }

            {
                /* Unpack MapData(Wave) string */
                string packedData;
                string unpackData = gameSaveData.dataBlock[(int) GameSaveData.DataBlockId.MAPS].getEntry((int) Type.BEST_WAVE);
                string[] splitdata = unpackData.Split(new string[]{"!"}, StringSplitOptions.RemoveEmptyEntries);

                for (int i = 0; i < expectedMapCount; i++)
                {
                    packedData = splitdata[i];
                    SetBestWave(i, Convert.ToInt32(packedData));
                }
            }
        }
        
        /// <summary>
        /// Stores the map count and then one string per field, each holding one value per map in
        /// array order and each followed by "!". Three maps with scores 500, 0 and 120 give
        /// "500!0!120!".
        /// </summary>
        public static void SaveToData()
        {
            int typeCount = (int) Type.COUNT;
            string packedData;

            // LoadFromSaveData gates map loading on this block's loaded flag, even though the
            // values sit in the MAPS block.
            gameSaveData.dataBlock[(int) GameSaveData.DataBlockId.MAP_COUNT].Initialize(1);
            gameSaveData.dataBlock[(int) GameSaveData.DataBlockId.MAP_COUNT].setEntry(0, mapCount.ToString());

            gameSaveData.dataBlock[(int) GameSaveData.DataBlockId.MAPS].Initialize(typeCount);

            /* Pack the entries.
            * mapData[0].type | ! | mapData[1].type | ! | mapData[2].type
            */
            
            packedData = string.Empty;
            foreach (MapData data in mapData)
            {
                packedData += data.locked.ToString() + "!";
            }

            gameSaveData.dataBlock[(int) GameSaveData.DataBlockId.MAPS].setEntry((int)Type.LOCKED, packedData);

            packedData = string.Empty;
            foreach (MapData data in mapData)
            {
                packedData += data.bestScore.ToString() + "!";
            }
            gameSaveData.dataBlock[(int)GameSaveData.DataBlockId.MAPS].setEntry((int)Type.BEST_SCORE, packedData);

            packedData = string.Empty;
            foreach (MapData data in mapData)
            {
                packedData += data.bestWave.ToString() + "!";
            }
            gameSaveData.dataBlock[(int)GameSaveData.DataBlockId.MAPS].setEntry((int)Type.BEST_WAVE, packedData);
        }
    }

    /// <summary>
    /// Lock state for each enemy type in the bestiary, one byte per type, stored as a count in
    /// GNOMEPEDIA_COUNTER and a packed string in GNOMEPEDIA_LOCK.
    /// </summary>
    public class Gnomepedia
    {
        public enum EnemyType {
            GREEN, BLUE, RED, ENGINEER, VANGUARD, ALCHEMIST, TINKER, SAND, BUCCANEER, PIRATE, MAGE, BLUEGREEN,
                BOMBER, AXEMAN, EAGRETT, WINGRIDER, WINGRIDER_AXEMAN, ORANGE, SCAVENGER, SHAMAN_HEALER, SHAMAN_BERSERKER, COUNT
        }
        private static int count;
        /// <summary>
        /// 1 means locked and 0 means unlocked. There are COUNT (21) entries, and all start locked.
        /// </summary>
        public static byte[] locked;

        public static void Initialize()
        {
            count = (int) EnemyType.COUNT;

            locked = new byte[count];
            
            for(int i = 0; i < count; i++)
            {
                locked[i] = 1;
            }
        }

        public static void SetLockStatus(int index, bool status)
        {
            // Maps the bool to 1 or 0, so only these two values are ever stored through this
            // method.
            locked[index] = status ? (byte)1 : (byte)0;
        }

        public static void Unlock(int index)
        {
            locked[index] = 0;
        }

        /// <summary>
        /// Only the value 1 counts as locked.
        /// </summary>
        public static bool IsLocked(int index)
        {
            return locked[index] == 1 ? true : false;
        }

        /// <summary>
        /// Reads the saved count and then that many values. A saved count above 21 or a string with
        /// too few values throws, and entries beyond the saved count keep their defaults.
        /// </summary>
        public static void LoadFromData()
        {
            /* Unpack Gnomepedia */
            int expectedCount = gameSaveData.dataBlock[(int) GameSaveData.DataBlockId.GNOMEPEDIA_COUNTER].getIntEntry(0);

            string packedData;
            string unpackData = gameSaveData.dataBlock[(int) GameSaveData.DataBlockId.GNOMEPEDIA_LOCK].getEntry(0);
            string[] splitdata = unpackData.Split(new string[]{"!"}, StringSplitOptions.RemoveEmptyEntries);

            for (int i = 0; i < expectedCount; i++)
            {
                packedData = splitdata[i];
                // Values are integers, so they are parsed and then turned into bool; any non-zero
                // value is locked and stored back as 1.
                int boolIntegral = int.Parse(packedData);
                SetLockStatus(i, Convert.ToBoolean(boolIntegral));
            }
        }
        
        /// <summary>
        /// Writes the entry count and then every byte in enum order, each followed by "!"; three
        /// entries with the first unlocked would give "0!1!1!".
        /// </summary>
        public static void SaveToData()
        {
            int typeCount = (int) EnemyType.COUNT;
            string packedData;
            //Save Gnomepedia entry count into database 
            gameSaveData.dataBlock[(int) GameSaveData.DataBlockId.GNOMEPEDIA_COUNTER].Initialize(1);
            gameSaveData.dataBlock[(int) GameSaveData.DataBlockId.GNOMEPEDIA_COUNTER].setEntry(0, typeCount.ToString());

            gameSaveData.dataBlock[(int) GameSaveData.DataBlockId.GNOMEPEDIA_LOCK].Initialize(1);

            //Save individual entries related to the lock state of each Gnomepedia entry
            packedData = string.Empty;
            foreach (byte data in locked)
            {
                packedData += data.ToString() + "!";
            }

            gameSaveData.dataBlock[(int) GameSaveData.DataBlockId.GNOMEPEDIA_LOCK].setEntry(0, packedData);

            packedData = string.Empty;
        }
    }

    /// <summary>
    /// Volume and input scheme, kept in PlayerPrefs under their own keys instead of the save file,
    /// so they survive while the save file is absent.
    /// </summary>
    public class Settings
    {
        /// <summary>
        /// Stored as its integer value: VIRTUAL_PAD 0, TOUCHSCREEN 1, INPUT 2.
        /// </summary>
        public enum CONTROL_SCHEME{ VIRTUAL_PAD, TOUCHSCREEN, INPUT };
        public enum Type { VOLUME, CONTROL_SCHEME, COUNT };

        /// <summary>
        /// PlayerPrefs keys for the two settings; DeleteData removes exactly these.
        /// </summary>
        private const string KEY_VOLUME = "VOLUME";
        private const string KEY_CONTROL_SCHEME = "CONTROL SCHEME";
        private static float volume;
        private static CONTROL_SCHEME controlScheme;


        public static void Initialize()
        {
            SetControlScheme(CONTROL_SCHEME.TOUCHSCREEN);
            SetVolume(1.0f);
        }

        /// <summary>
        /// Sets both the stored value and AudioListener.volume. No clamping is done here;
        /// AdjustVolume clamps before calling it.
        /// </summary>
        public static void SetVolume(float newVal)
        {
            volume = newVal;

            AudioListener.volume = volume;
        }

        /// <summary>
        /// Adds a step and clamps to 0..1 before applying it. For example, 0.9 plus 0.25 gives 1.0.
        /// </summary>
        public static void AdjustVolume(float adjustment)
        {
            float newVolume = volume;
            newVolume += adjustment;
            if(newVolume > 1.0f)
            {
                newVolume = 1.0f;
            }
            if(newVolume < 0.0f)
            {
                newVolume = 0.0f;
            }
            SetVolume(newVolume);
        }

        public static float GetVolume()
        {
            return volume;
        }


        public static void SetControlScheme(CONTROL_SCHEME scheme)
        {
            controlScheme = scheme;
        }

        public static CONTROL_SCHEME GetControlScheme()
        {
            return controlScheme;
        }

        /// <summary>
        /// Missing keys fall back to volume 1.0 and scheme 1, which is TOUCHSCREEN, the same as the
        /// defaults in Initialize.
        /// </summary>
        public static void LoadFromData()
        {
            SetVolume(PlayerPrefs.GetFloat(KEY_VOLUME, 1.0f));

            // A stored integer outside the enum range is cast through unchanged.
            SetControlScheme((CONTROL_SCHEME)PlayerPrefs.GetInt(KEY_CONTROL_SCHEME, 1));
        }

        /// <summary>
        /// Writes the current values to PlayerPrefs. StoreToSaveData calls this along with the
        /// save-block sections.
        /// </summary>
        public static void SaveToData()
        {
            PlayerPrefs.SetFloat(KEY_VOLUME, volume);
            PlayerPrefs.SetInt(KEY_CONTROL_SCHEME, (int)GetControlScheme());
        }

        /// <summary>
        /// Removes only the stored keys. The current volume and scheme in memory stay until
        /// LoadFromData or Initialize runs.
        /// </summary>
        public static void DeleteData()
        {
            PlayerPrefs.DeleteKey(KEY_VOLUME);
            PlayerPrefs.DeleteKey(KEY_CONTROL_SCHEME);
        }
    }
    #endregion
}
