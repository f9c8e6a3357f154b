/*
 * Writes the current balance of the chosen currency into the label every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class CurrencyText : MonoBehaviour
{
    public Text                         text;
    public GlobalData.Currencies.Type   currencyType;
    
    void Start ()
    {
        
    }
    
    void Update ()
    {
        text.text = GlobalData.Currencies.GetCurrency(currencyType).ToString();
    }
}
