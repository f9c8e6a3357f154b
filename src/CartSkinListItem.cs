/*
 * Drives one entry of the cart skin menu: it shows the skin's icon, name and costs, and switches
 * between unlock, equip and equipped panels from the global unlock and equip state. Confirming the
 * item unlocks a locked skin when both gold and gems cover the price, or equips an unlocked one.
 * It reports back to the owning menu through TriggerOnEquip and NotEnoughFunds. skinData is
 * assigned by whoever instantiates the item, so code that may run before that waits for it.
 */
using UnityEngine.UI;
using UnityEngine;
using System.Collections;

public class CartSkinListItem : UIListItem
{
    public delegate void OnCartSkinEvent(CartSkinListItem skin);
    public delegate void OnCartSkinEventSimple();
    
    [SerializeField]
    private GameObject      panelUnlock;
    [SerializeField]
    private GameObject      panelEquip;
    [SerializeField]
    private GameObject      panelEquipped;
    [SerializeField]
    private Text            cartName;
    [SerializeField]
    private Text            coinCost;
    [SerializeField]
    private Text            gemCost;
    [SerializeField]
    private RectTransform   iconAnchor;

    [SerializeField]
    private RectTransform   unlockEffectAnchor;
    [SerializeField]
    private GameObject      unlockEffectPrefab;

    /// <summary>
    /// Both delegates are called without a null check, so the creator must assign them before the
    /// item is used.
    /// </summary>
    public OnCartSkinEvent      TriggerOnEquip;
    public OnCartSkinEventSimple NotEnoughFunds;
    
    public CartSkinData skinData
    {
        get;
        set;
    }

    private void Start()
    {
        RefreshButtons();
        GameObject icon = Instantiate(skinData.icon, iconAnchor);
        
        gemCost.text    = skinData.gemCost.ToString();
        coinCost.text   = skinData.coinCost.ToString();
        
        // Hides the parent of each cost label when that cost is zero, e.g. a skin costing 0 coins
        // and 20 gems shows only the gem price.
        gemCost.transform.parent.gameObject.SetActive(skinData.gemCost > 0);
        coinCost.transform.parent.gameObject.SetActive(skinData.coinCost > 0);
        
        cartName.text = StringTable.StringById(skinData.name);

        // Delegate methods
        ItemConfirmed = OnConfirm;
    }

    void OnEnable()
    {
        // OnEnable can run during Instantiate, before the creator sets skinData, so the check is
        // deferred to a coroutine.
        StartCoroutine(CheckEquipped());
    }

    IEnumerator CheckEquipped()
    {
        do
        {
            // Polls every 0.01 s until skinData is set; the wait comes first, so one wait happens
            // even if it is already set.
            yield return new WaitForSeconds(0.01f);
        } while(skinData == null);

        // An item that comes up already equipped reports itself to the menu and takes the
        // selection.
        if(skinData.name.Equals(GlobalData.CartSkins.cartSkinEquipped))
        {
            TriggerOnEquip(this);
            Select();
        }
    }
    
    void Update()
    {
        base.Update();
    }

    /// <summary>
    /// Recomputes the panels from global data; called after each unlock or equip, and by the menu
    /// on the previously equipped item.
    /// </summary>
    public void RefreshButtons()
    {
        panelEquipped.SetActive(   skinData.name.Equals(GlobalData.CartSkins.cartSkinEquipped));
        panelUnlock.SetActive(     GlobalData.CartSkins.IsCartSkinLocked(skinData.name));
        panelEquip.SetActive(      !GlobalData.CartSkins.IsCartSkinLocked(skinData.name) && !skinData.name.Equals(GlobalData.CartSkins.cartSkinEquipped));
    }

    void OnConfirm()
    {
        if(GlobalData.CartSkins.IsCartSkinLocked(skinData.name))
        {
            OnClick_Unlock();
        }
        else
        {
            if(!skinData.name.Equals(GlobalData.CartSkins.cartSkinEquipped))
            {
                OnClick_Equip();
            }
        }
    }
    
    public void OnClick_Unlock()
    {
        // Both balances are checked before anything is deducted, so falling short in either
        // currency leaves both untouched, e.g. 80 gold against a 100 coin cost fails even with
        // enough gems.
        if(GlobalData.Currencies.GetCurrency(GlobalData.Currencies.Type.GOLD) < skinData.coinCost ||
            GlobalData.Currencies.GetCurrency(GlobalData.Currencies.Type.GEM) < skinData.gemCost)
        {
            NotEnoughFunds();
        }
        else
        {
            Instantiate(unlockEffectPrefab, unlockEffectAnchor);
            
            GlobalData.Currencies.DeductCurrency(GlobalData.Currencies.Type.GOLD, skinData.coinCost);
            GlobalData.Currencies.DeductCurrency(GlobalData.Currencies.Type.GEM, skinData.gemCost);
            
            GlobalData.CartSkins.UnlockCartSkin(skinData.name);
            
            RefreshButtons();
            SoundManager.PlaySfx(SoundManager.SfxIndex.HEAL, 0.5f);
        }
        // Selection happens in both branches, so the item keeps focus whether the purchase went
        // through or not.
        Select();
    }

    public void OnClick_Equip()
    {
        GlobalData.CartSkins.EquipCartSkin(skinData.name);
            
        RefreshButtons();
        SoundManager.PlaySfx(SoundManager.SfxIndex.CANNON_COMPLETE, 0.5f);
        TriggerOnEquip(this);
        
        Select();
    }
    
    void OnDestroy()
    {
        base.OnDestroy();
        // Dropping the delegates releases the references to the menu's handlers.
        TriggerOnEquip = null;
        NotEnoughFunds = null;
    }
}
