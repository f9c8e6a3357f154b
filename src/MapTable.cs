/*
 * Loads per-map settings from the Tables/Maps XML resource into a static array indexed by MAP_ID
 * and serves them through read-only getters. Initialize must run before any getter, because the
 * getters index mapSettings directly and it stays null until then. Each field is read through an
 * XPath lookup on the parsed document. Numeric fields are converted with Convert.ToInt32. Repeated
 * Initialize calls return at once, so the XML is parsed a single time per run.
 */
using System;
using UnityEngine;
using System.Xml;


public class MapTable
{
    //public enums
    public enum MAP_ID
    {
        MAP_FREIJAS_BARN,
        MAP_DESERT_HIDEOUT,
        MAP_KODAMA_PORT,
        COUNT
    }

    //static vars
    private static TextAsset xmlData = null;
    private static XmlDocument xmlDoc = null;
    private static DataStruct[] mapSettings = null;
    public static bool initialized = false;

    //public
    public static int count = (int)MAP_ID.COUNT;

    private struct DataStruct
    {
        public string thumbnail;
        public string name;
        public int unlockCoins;
        public int unlockGems;
        public int unlockBadge;
        public int difficulty;
        public int rewardBadge;
        public int maxWave;
        public string description;

        public int offensiveSpawn;
        public int defensiveSpawn;
    }


    public static void Initialize()
    {
        if (initialized)
            return;

        // Set before the load loop on purpose: GetPropertyValue returns "0" while initialized is
        // false, so moving this below the loop would leave every string as "0" and every number as
        // 0.
        initialized = true;

        xmlData = Resources.Load("Tables/Maps") as TextAsset;

        if (xmlData != null)
        {
            //Load xml file
            xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(xmlData.text);
        }

        count = (int)(MAP_ID.COUNT);

        mapSettings = new DataStruct[count];

        // For each index x, (MAP_ID)x gives the enum name used in the XPath, so the table needs an
        // item for every member before COUNT.
        for(int x = 0; x < count; ++x)
        {
            mapSettings[x].thumbnail        = GetPropertyValue((MAP_ID)x, "THUMBNAIL");
            mapSettings[x].name             = GetPropertyValue((MAP_ID)x, "NAME");
            mapSettings[x].unlockCoins      = Convert.ToInt32(GetPropertyValue((MAP_ID)x, "UNLOCK_COINS"));
            mapSettings[x].unlockGems       = Convert.ToInt32(GetPropertyValue((MAP_ID)x, "UNLOCK_GEMS"));
            mapSettings[x].unlockBadge      = Convert.ToInt32(GetPropertyValue((MAP_ID)x, "UNLOCK_BADGE"));
            mapSettings[x].difficulty       = Convert.ToInt32(GetPropertyValue((MAP_ID)x, "DIFFICULTY"));
            mapSettings[x].rewardBadge      = Convert.ToInt32(GetPropertyValue((MAP_ID)x, "REWARD_BADGE"));
            mapSettings[x].maxWave          = Convert.ToInt32(GetPropertyValue((MAP_ID)x, "MAX_WAVE"));
            mapSettings[x].offensiveSpawn   = Convert.ToInt32(GetPropertyValue((MAP_ID)x, "OFFENSIVE_SPAWN"));
            mapSettings[x].defensiveSpawn   = Convert.ToInt32(GetPropertyValue((MAP_ID)x, "DEFENSIVE_SPAWN"));
            mapSettings[x].description      = GetPropertyValue((MAP_ID)x, "DESCRIPTION");
        }



    }
    /// <summary>
    /// Like the other getters, this reads only the cached struct, so the id must be below COUNT and
    /// Initialize must already have run.
    /// </summary>
    public static int GetOffensiveSpawnChance(MAP_ID id)
    {
        return mapSettings[(int)id].offensiveSpawn;
    }

    public static int GetDefensiveSpawnChance(MAP_ID id)
    {
        return mapSettings[(int)id].defensiveSpawn;
    }

    public static string GetDescription(MAP_ID id)
    {
        return mapSettings[(int)id].description;
    }

    public static string GetThumbnailName(MAP_ID id)
    {
        return mapSettings[(int)id].thumbnail;
    }
    public static string GetName(MAP_ID id)
    {
        return mapSettings[(int)id].name;
    }
    public static int GetUnlockCoins(MAP_ID id)
    {
        return mapSettings[(int)id].unlockCoins;
    }
    public static int GetUnlockGems(MAP_ID id)
    {
        return mapSettings[(int)id].unlockGems;
    }
    public static int GetUnlockBadge(MAP_ID id)
    {
        return mapSettings[(int)id].unlockBadge;
    }
    public static int GetDifficulty(MAP_ID id)
    {
        return mapSettings[(int)id].difficulty;
    }
    public static int GetRewardBadge(MAP_ID id)
    {
        return mapSettings[(int)id].rewardBadge;
    }
    public static int GetMaxWave(MAP_ID id)
    {
        return mapSettings[(int)id].maxWave;
    }


    //Return properies for the specified id 
    private static string GetPropertyValue(MAP_ID id, string propertyId)
    {
        if(!initialized)
            return "0";

        // Builds an XPath from the enum name and the property id; for MAP_KODAMA_PORT and NAME it
        // selects database/item[@id='MAP_KODAMA_PORT']/property[@id='NAME'] and returns that
        // element's text.
        return xmlDoc.SelectSingleNode("database/item[@id='"+id.ToString()+"']/property[@id='"+propertyId+"']").InnerText;
 
    }









}
