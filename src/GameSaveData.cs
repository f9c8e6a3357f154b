/*
 * Holds the save game as a fixed array of DataBlocks of string entries and stores it as one
 * length-prefixed string under a single PlayerPrefs key. Each entry writes a three-digit length
 * followed by its value, and each block writes a three-digit entry count followed by its entries.
 * Blocks therefore concatenate and are parsed back in order, with each fromString returning the
 * unread remainder. Typed getters convert entries on read and fall back to defaults for missing or
 * empty ones.
 */
using System;
using UnityEngine;


[Serializable]
public class GameSaveData
{
    [Serializable]
    public class Entry
    {
        private int length;
        private string value;

        public string toString()
        {
            string buffer = string.Empty;

            // Example: the value "true" becomes "004true". The prefix is read back as exactly
            // three characters, so it describes values up to 999 characters.
            buffer += length.ToString().PadLeft(DATA_LENGTH_DIGITS, DATA_LENGTH_DEFAULT_CHAR);
            buffer += value;

            return buffer;
        }

        public string fromString(string buffer)
        {
            int i = 0;

            length = System.Convert.ToInt32(buffer.Substring(i, DATA_LENGTH_DIGITS));
            i += DATA_LENGTH_DIGITS;

            value = buffer.Substring(i, length);

            // Returns everything after this entry so the caller can continue parsing from there.
            return buffer.Substring(i+length);
        }

        public void setValue(string newVal)
        {
            value = newVal;
            length = newVal.Length;
        }

        public string getValue()
        {
            return value;
        }
    }

    [Serializable]
    public class DataBlock
    {
        private int count;
        public bool loaded;

        private Entry[] entries;

        public void Initialize(int num)
        {
            count = num;
            // Entries start with no value, which getEntry reports as an empty string.
            entries = new Entry[count];
            for (int i = 0; i < count; i++)
                entries[i] = new Entry();
        }

        public string toString()
        {
            string buffer = string.Empty;

            // Example: a block holding "12" and "true" writes "002" + "00212" + "004true".
            buffer += count.ToString().PadLeft(DATA_LENGTH_DIGITS, DATA_LENGTH_DEFAULT_CHAR);

            foreach (Entry e in entries)
            {
                buffer += e.toString();
            }

            return buffer;
        }

        public string fromString(string buffer)
        {
            int i = 0;

            string curBuffer = buffer;

            count = System.Convert.ToInt32(curBuffer.Substring(i, DATA_LENGTH_DIGITS));
            curBuffer = curBuffer.Remove(i, DATA_LENGTH_DIGITS);

            i += DATA_LENGTH_DIGITS;

            // Replaces any existing entries with fresh ones sized to the stored count.
            Initialize(count);

            foreach (Entry e in entries)
            {
                curBuffer = e.fromString(curBuffer);

                // Stops once the input runs out; entries not reached keep no value and read back
                // as empty or default.
                if (curBuffer.Length == 0)
                    break;
            }

            loaded = true;

            return curBuffer;
        }

        public bool getBoolEntry(int index)
        {
            // Indexes at or past count, and empty entries, give false instead of failing;
            // Convert.ToBoolean accepts only the texts True or False, in any case.
            if (index >= count)
                return false;

            string s = getEntry(index);

            if (s.Length == 0)
                return false;

            return System.Convert.ToBoolean(s);

        }

        public int getIntEntry(int index)
        {
            if (index >= count)
                return 0;

            string s = getEntry(index);

            if (s.Length == 0)
                return 0;

            return System.Convert.ToInt32(s);
        }

        public long getLongEntry(int index)
        {
            if (index >= count)
                return 0;

            string s = getEntry(index);

            if (s.Length == 0)
                return 0;

            return System.Convert.ToInt64(s);
        }

        public float getFloatEntry(int index)
        {
            if (index >= count)
                return 0f;

            string s = getEntry(index);

            if (s.Length == 0)
                return 0f;

            // Convert.ToSingle parses with the current culture's number format.
            return System.Convert.ToSingle(s);
        }

        public string getEntry(int index)
        {
            if (index >= count)
                return string.Empty;

            return entries[index].getValue() ?? string.Empty;
        }

        public void setEntry(int index, string newVal)
        {
            // Requires Initialize or fromString to have created the entries first.
            entries[index].setValue(newVal);
        }

        public int getCount()
        {
            return count;
        }
    }

    private const int DATA_LENGTH_DIGITS = 3;
    private const char DATA_LENGTH_DEFAULT_CHAR = '0';

    private const string KEY_SAVE_DATA = "GAMESAVEDATA";

    public const string FILENAME_SAVE_DATA = "/gamesavedata.gmw";

    public DataBlock[] dataBlock;

    /// <summary>
    /// Block indexes into dataBlock; DataBlockId mirrors them, and DATA_BLOCK_COUNT must stay one
    /// past the highest.
    /// </summary>
    public const int DATA_BLOCK_CURRENCY = 0;
    public const int DATA_BLOCK_PLAYERSTATS = 1;
    public const int DATA_BLOCK_POWERUPS_INVENTORY = 2;
    public const int DATA_BLOCK_MAP_COUNT = 3;
    public const int DATA_BLOCK_MAP_INFO = 4;
    public const int DATA_BLOCK_POWER_LOADOUT = 5;
    public const int DATA_BLOCK_GNOMEPEDIA_COUNT = 6;
    public const int DATA_BLOCK_GNOMEPEDIA = 7;
	public const int DATA_BLOCK_UPGRADE_CARDS_LIST = 8;
	public const int DATA_BLOCK_ACTIVE_UPGRADES = 9;
	public const int DATA_BLOCK_CART_SKINS_LIST = 10;
	
    public const int DATA_BLOCK_COUNT = 11;

    public enum DataBlockId
    {
        CURRENCIES = DATA_BLOCK_CURRENCY,
        PLAYER_STATS = DATA_BLOCK_PLAYERSTATS,
        POWERUPS_INVENTORY = DATA_BLOCK_POWERUPS_INVENTORY,
        MAP_COUNT = DATA_BLOCK_MAP_COUNT,
        MAPS = DATA_BLOCK_MAP_INFO,
        POWERUPS_LOADOUT = DATA_BLOCK_POWER_LOADOUT,
        GNOMEPEDIA_COUNTER = DATA_BLOCK_GNOMEPEDIA_COUNT,
        GNOMEPEDIA_LOCK = DATA_BLOCK_GNOMEPEDIA,
        UPGRADE_CARD_INVENTORY = DATA_BLOCK_UPGRADE_CARDS_LIST,
        ACTIVE_UPGRADES = DATA_BLOCK_ACTIVE_UPGRADES,
        CART_SKINS = DATA_BLOCK_CART_SKINS_LIST
    }

    public void InitializeData()
    {
        // Blocks start with no entries; each needs Initialize before setEntry or SaveData can use
        // it.
        dataBlock = new DataBlock[DATA_BLOCK_COUNT];

        for (int i = 0; i < DATA_BLOCK_COUNT; i++)
        {
            dataBlock[i] = new DataBlock();
        }
    }

    public void SaveData()
    {
        string buffer = string.Empty;

        for (int i = 0; i < DATA_BLOCK_COUNT; i++)
        {
            buffer += dataBlock[i].toString();
        }

        PlayerPrefs.SetString(KEY_SAVE_DATA, buffer);
    }

    public void LoadData()
    {
        // A missing key yields an empty string, which leaves the current blocks untouched.
        string buffer = PlayerPrefs.GetString(KEY_SAVE_DATA);

        if (buffer.Length > 0)
        {
            for (int i = 0; i < DATA_BLOCK_COUNT; i++)
            {
                // Once the stored string is used up, later blocks keep whatever they held before.
                if (buffer.Length > 0)
                    buffer = dataBlock[i].fromString(buffer);
            }
        }
    }

    public void DeleteSaveData()
    {
        PlayerPrefs.DeleteKey(KEY_SAVE_DATA);
        InitializeData();
    }

    public void TestDataBlocks()
    {
        for (int i = 0; i < DATA_BLOCK_COUNT; i++)
        {
            // Marks blocks that hold entries as loaded, as fromString would.
            if (dataBlock[i].getCount() > 0)
                dataBlock[i].loaded = true;
        }
    }

    public void ImportGameSaveData(GameSaveData g)
    {
        for (int i = 0; i < g.dataBlock.Length; i++)
        {
            // Copies block references, so both objects then share the same DataBlock instances.
            dataBlock[i] = g.dataBlock[i];
        }
    }
}
