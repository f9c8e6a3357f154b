/*
 * Fills a Text box with the StringTable entry for stringId: Awake initializes the table and sets
 * the text once, and UpdateText switches to a new id and refreshes it.
 */
using UnityEngine;
using UnityEngine.UI;

public class LocalizedText : MonoBehaviour
{
    [EnumString(typeof(StringTable))]
    public string stringId;
    public Text textBox;

    private bool languageChanged = false;
    private StringTable.LANGUAGES currentLanguage;

    public void UpdateText(string id)
    {
        // The new id also becomes the stored one.
        stringId = id;
        currentLanguage = StringTable.GetActiveLanguage();
		textBox.text = StringTable.StringById(stringId);
    }

    // Use this for initialization
    void Awake()
    {
		StringTable.Initialize();
		currentLanguage = StringTable.GetActiveLanguage();
		textBox.text = StringTable.StringById(stringId);
	}
	
	// Update is called once per frame
	void Update ()
    {
		
	}
}
