/*
 * Handles one tab header: clicking raises the static Select delegate shared by all tabs, restores
 * the tab's colour and draws it on top, while Deselect darkens it and reorders it behind.
 */
using UnityEngine;
using UnityEngine.UI;

public class UITab : MonoBehaviour {

	public delegate void OnSelect(int index);
	public static OnSelect Select;

	[SerializeField]
	private Image tabImage;
	[SerializeField]
	private int index;

	private bool selected = true;
	private Color defaultColor;
	private const float COLOR_MODIFIER = 0.2f;

	#region Properties
	public int Index {
		get { return index; }
		set { index = value; }
	}
	#endregion

	void Start () {
		defaultColor = tabImage.color;
	}
	
	void Update () {
		
	}

	public void OnClicked() {
		Select(Index);
		tabImage.color = defaultColor;
		transform.SetAsLastSibling();
		selected = true;
	}

	public void Deselect(int siblingCount) {
		if (selected) {
			float h, s, v;
			Color.RGBToHSV(tabImage.color, out h, out s, out v);

			// Lowers brightness by 0.2 without going below zero, so 0.9 becomes 0.7 and 0.1
			// becomes 0; the selected flag stops repeated darkening.
			tabImage.color = Color.HSVToRGB(h, s, Mathf.Clamp(v - COLOR_MODIFIER, 0, v));
			selected = false;
			// With three tabs, index 0 goes to sibling 2 and index 2 to sibling 0.
			transform.SetSiblingIndex(siblingCount - 1 - index);
		}
	}
}
