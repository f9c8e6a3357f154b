/*
 * A scrolling list of the power-ups of the current PowerUpMenu.activeType. Each list-item slot
 * reports its index to UpdateSelectionIndex. That method updates the counter and the scroll
 * position and broadcasts the selected power-up's ID through the static ItemSelected delegate.
 * RefreshList rebuilds the contents from the data factory; Start schedules a refresh and then a
 * default selection with short delays.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class PowerUpList : UIList
{
    public delegate void OnItemSelected(PowerupData.POWERUP_ID id);
    [SerializeField]
    PowerUpMenu powerUpMenu;
    [SerializeField]
    GameObject listItemPrefab;
    [SerializeField]
    Text count;
    [SerializeField]
    LocalizedText type;
    List<PowerupData> powerUpList;
    /// <summary>
    /// Static, so every subscriber hears selections from any PowerUpList instance.
    /// </summary>
    public static OnItemSelected ItemSelected;

    protected override void Start()
    {
        base.Start();
        foreach (UIListItem item in itemList)
        {
            // Every item slot subscribes to UpdateSelectionIndex; OnDestroy removes the same
            // handlers.
            item.ItemSelected += new UIListItem.OnSelectItem(UpdateSelectionIndex);
        }

        powerUpList = new List<PowerupData>();

        
        // The 0.01s refresh and 0.1s default selection are timed to run after other objects' Start
        // methods; the second call selects the first slot again.
        Invoke("RefreshList", 0.01f);
        Invoke("SelectDefault",0.1f);
    }

    void OnDestroy()
    {
        foreach (UIListItem item in itemList)
        {
            item.ItemSelected -= new UIListItem.OnSelectItem(UpdateSelectionIndex);
        }
    }

    protected override  void Update()
    {
        base.Update();
    }

    public void RefreshList()
    {
        // Filters the data factory's list by activeType and skips null entries, keeping the
        // factory's order.
        powerUpList.Clear();
        if(PowerUpMenu.activeType == PowerupData.POWERUP_TYPE.OFFENSIVE)
        {
            type.UpdateText("ID_OFFENSIVE");
            foreach (var item in Grid.dataFactory.powerUpList)
            {
                if(item == null)
                {
                    continue;
                }

                if (item.type == PowerupData.POWERUP_TYPE.OFFENSIVE)
                {
                    powerUpList.Add(item);
                }
            }
        }
        else
        {
            type.UpdateText("ID_DEFENSIVE");
            foreach (var item in Grid.dataFactory.powerUpList)
            {
                if (item == null)
                {
                    continue;
                }

                if (item.type == PowerupData.POWERUP_TYPE.DEFENSIVE)
                {
                    powerUpList.Add(item);
                }
            }
        }

        itemCount = powerUpList.Count;
        // Fills item slots in order and disables any slot beyond the filtered count; an item's
        // Index is its position in powerUpList.
        for (int i = 0; i < itemList.Count; i++)
        {
            if (i < powerUpList.Count)
            {
                itemList[i].TextField.text = powerUpList[i].powerUpName;
                itemList[i].Index = i;
                itemList[i].Icon.sprite = powerUpList[i].icon;
                itemList[i].Enable();
            }
            else
            {
                itemList[i].Disable();
            }
        }
        itemList[0].Select();
    }

    void SelectDefault()
    {
        itemList[0].Select();
    }

    public void UpdateSelectionIndex(int index)
    {
        selectedItemIndex = index;
        // Shows a 1-based position, e.g. index 2 of 7 items reads "3 of 7".
        count.text = (selectedItemIndex + 1).ToString() + " of " + itemCount.ToString();
        ItemSelected(powerUpList[index].id);

        // Index 0 gives 1, the top. After that, index+1 is used, so with 5 items index 1 gives 1 -
        // 2/5 = 0.6, and index 4 gives 1 - 5/5 = 0.
        ScrollPosition = 1 - (index == 0 ? index : index + 1) / (float)itemCount;
        AutoScroll = true;
    }
}
