/*
 * Developer window, toggled by the debug button or the Menu key, that edits global player and
 * currency data directly. Start fills both powerup dropdowns with NONE followed by each non-null
 * powerup's id name, so the setters can turn the chosen option text back into the enum with
 * Enum.Parse. Amount, wave and difficulty fields are read with int.Parse, which throws on empty or
 * non-numeric text. Currency buttons add fixed amounts, and the last two actions reload the title
 * scene, one after deleting save data.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections.Generic;

public class DebugMenu : MonoBehaviour
{
    public GameObject                   debugWindow;
    
    [SerializeField]
    private Dropdown                    dropdownPowerup1;
    [SerializeField]
    private Dropdown                    dropdownPowerup2;
    [SerializeField]
    private InputField                  inputPowerup1Amount;
    [SerializeField]
    private InputField                  inputPowerup2Amount;
    [SerializeField]
    private InputField                  inputWaveCount; 
    [SerializeField]
    private InputField                  inputDifficultyModifier;
    
    private List<string>                powerups;

    void Start ()
    {
        powerups = new List<string>();
        powerups.Clear();
        // NONE comes first, so option 0 sets an empty slot.
        powerups.Add(PowerupData.POWERUP_ID.NONE.ToString());
        foreach(PowerupData data in Grid.dataFactory.powerUpList)
        {
            if(data != null)
            {
                powerups.Add(data.id.ToString());
            }
        }
        
        dropdownPowerup1.AddOptions(powerups);
        dropdownPowerup2.AddOptions(powerups);
    }

    void Update ()
    {
        if(GameInput.GetButtonDown(GameConstants.AXIS_DEBUG) || Input.GetKeyDown(KeyCode.Menu))
        {
            if(debugWindow.activeSelf == true)
            {
                debugWindow.SetActive(false);
            }
            else
            {
                debugWindow.SetActive(true);
            }
        }
    }

    public void SetPowerup1()
    {
        // Writes slot 0; the text parses back because it came from ToString of the same enum.
        GlobalData.PlayerStats.powerUp[0] = (PowerupData.POWERUP_ID) System.Enum.Parse(typeof(PowerupData.POWERUP_ID), dropdownPowerup1.options[dropdownPowerup1.value].text);
        GlobalData.PlayerStats.powerCharges[0] = int.Parse(inputPowerup1Amount.text);
    }

    public void SetPowerup2()
    {
        // Same as SetPowerup1, for slot 1.
        GlobalData.PlayerStats.powerUp[1] = (PowerupData.POWERUP_ID) System.Enum.Parse(typeof(PowerupData.POWERUP_ID), dropdownPowerup2.options[dropdownPowerup2.value].text);
        GlobalData.PlayerStats.powerCharges[1] = int.Parse(inputPowerup2Amount.text);
    }

    public void SetWave()
    {
        GlobalData.PlayerStats.currentWave = int.Parse(inputWaveCount.text);
    }
    
    public void SetDifficulty()
    {
        // Takes whole numbers only, since int.Parse rejects text such as 1.5.
        GlobalData.PlayerStats.difficultyModifier = int.Parse(inputDifficultyModifier.text);
    }
    
    public void Close()
    {
        debugWindow.SetActive(false);
    }
    
    public void GiveGold()
    {
        GlobalData.Currencies.AddCurrency(GlobalData.Currencies.Type.GOLD, 1000);
        SoundManager.PlaySfx(SoundManager.SfxIndex.PICKUP, 0.5f);
    }
    
    public void GiveBadge()
    {
        GlobalData.Currencies.AddCurrency(GlobalData.Currencies.Type.MAP_BADGE, 1);
        SoundManager.PlaySfx(SoundManager.SfxIndex.PICKUP, 0.5f);
    }
    
    public void GiveGem()
    {
        GlobalData.Currencies.AddCurrency(GlobalData.Currencies.Type.GEM, 5);
        SoundManager.PlaySfx(SoundManager.SfxIndex.PICKUP, 0.5f);
    }
    
    public void GiveRepairKit()
    {
        GlobalData.Currencies.AddCurrency(GlobalData.Currencies.Type.REPAIRKIT, 50);
        SoundManager.PlaySfx(SoundManager.SfxIndex.PICKUP, 0.5f);
    }
    
    public void GiveSupplyCrate()
    {
        GlobalData.Currencies.AddCurrency(GlobalData.Currencies.Type.STOCKCRATE, 50);
        SoundManager.PlaySfx(SoundManager.SfxIndex.PICKUP, 0.5f);
    }
    
    public void ClearCardInventory()
    {
        GlobalData.UpgradeCardsInventory.cardIdList.Clear();
        GlobalData.ActiveUpgrades.Initialize();
    }
    
    public void DeleteSaveData()
    {
        // Both the stored save and the in-memory data are reset before the title scene reloads.
        GlobalData.DeleteSaveData();
        GlobalData.Reset();
        SceneManager.LoadScene(GameConstants.SCENE_TITLE);
    }
    
    public void Refresh()
    {
        // Reloads the title scene without touching saved or in-memory data.
        SceneManager.LoadScene(GameConstants.SCENE_TITLE);
    }
}
