/*
 * Builds a horizontal list with one item per cart skin in the data factory, wires each item's
 * equip, selection and funds callbacks to itself, and scrolls to keep the selected item in view. A
 * not-enough-funds report opens a close-only dialog and mutes the list until Update sees the
 * dialog closed. Hiding the panel stores global data to the save.
 */
using UnityEngine;

[RequireComponent(typeof(UIPanelAnimator))]
public class CartSkinMenu : UIList
{
    [SerializeField]
    private GameObject      cartSkinListPrefab;
    [SerializeField]
    private UIPanelAnimator panel;
    
    private CartSkinListItem equippedSkin;
    
    private enum STATES
    {
        MENU,
        WARNING
    }
    private STATES state;

    private void Awake()
    {
        ListDirection = Direction.Horizontal;
        
        if(itemList == null)
        {
            itemList = new System.Collections.Generic.List<UIListItem>();
        }
        
        // Items are created in Awake, so their skinData and delegates are set before their own
        // Start runs.
        foreach(CartSkinData skin in Grid.dataFactory.cartSkinList)
        {
            GameObject item = Instantiate(cartSkinListPrefab, listContainer.transform);
            CartSkinListItem skinComp = item.GetComponent<CartSkinListItem>();
            skinComp.skinData = skin;
            skinComp.TriggerOnEquip = OnSkinEquipped;
            skinComp.ItemSelected = UpdateSelectionIndex;
            skinComp.NotEnoughFunds = NotEnoughFunds;
            itemList.Add(item.GetComponent<UIListItem>());
        }

        itemCount = itemList.Count;
        for(int i = 0; i < itemList.Count; i ++)
        {
            itemList[i].Enable();
            itemList[i].Index = i;
        }
    }
    
    void NotEnoughFunds()
    {
        state = STATES.WARNING;
        Grid.dialogBox.ShowDialog(UIDialogBox.TYPE.TYPE_CLOSE, "ID_WARNING", "ID_NOT_ENOUGH_FUNDS");
        Mute();
        SoundManager.PlaySfx(SoundManager.SfxIndex.ABSORB, 0.5f);
    }
    
    public void UpdateSelectionIndex(int index)
    {
        selectedItemIndex = index;
        RectTransform rt = itemList[selectedItemIndex].GetComponent<RectTransform>();
        float visibleWidth      = scrollRect.viewport.rect.width;
        float contentWidth      = scrollRect.content.rect.width;
        // Offset of the slot before the selected one; the clamp keeps the viewport inside the
        // content. E.g. viewport 600, content 1800, item width 300, index 3: 600 + 300 clamped to
        // 900, minus 300 gives 600, and 600 / 1200 sets ScrollPosition to 0.5.
        float selectionMidPoint = (index - 1) * rt.rect.width;
        
        float pos = Mathf.Clamp(selectionMidPoint + visibleWidth / 2f, visibleWidth / 2f, contentWidth - visibleWidth / 2f) - visibleWidth / 2f;
        
        ScrollPosition = pos / (contentWidth - visibleWidth);
        AutoScroll = true;
    }
    
    void Update()
    {
        base.Update();
        
        if(state == STATES.WARNING && Grid.dialogBox.GetValue(true) == UIDialogBox.VALUE.CLOSE)
        {
            Grid.dialogBox.Hide();
            state = STATES.MENU;
            UnMute();
        }
    }
    
    /// <summary>
    /// Refreshes the previously equipped item so its equipped panel turns back into an equip
    /// button, then remembers the new one.
    /// </summary>
    void OnSkinEquipped(CartSkinListItem item)
    {
        if(equippedSkin != null)
        {
            equippedSkin.RefreshButtons();
        }
        equippedSkin = item;
    }
    
    public void Show()
    {
        GetComponent<UIPanelAnimator>().Show();
    }
    
    public void Hide()
    {
        SoundManager.PlaySfx(SoundManager.SfxIndex.ABSORB, 0.5f);
        GetComponent<UIPanelAnimator>().Hide();
        GlobalData.StoreToSaveData();
    }
}
