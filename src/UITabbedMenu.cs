/*
 * Coordinates a set of tabs. While enabled it listens to the static UITab.Select, deselects every
 * other tab, re-raises the choice through TabSelected, and clicks the first tab 0.01 seconds after
 * enabling.
 */
using UnityEngine;

public class UITabbedMenu : MonoBehaviour {

	public delegate void OnSelectTab(int index);
	public static OnSelectTab TabSelected;

	[SerializeField]
	private UITab[] tab;

	void Start () {
	
	}

	void OnEnable() {
		// Because UITab.Select is static, every enabled menu receives every tab click; removing a
		// new delegate instance works since delegates compare by target and method.
		UITab.Select += new UITab.OnSelect(OnTabSelected);
		Invoke("SetDefaultTab", 0.01f);
	}

	void OnDisable() {
		UITab.Select -= new UITab.OnSelect(OnTabSelected);
	}

	private void SetDefaultTab() {
		tab[0].OnClicked();
	}
	
	void Update () {
	
	}

	public void SelectTab(int index) {
		tab[index].OnClicked();
	}

	public void OnTabSelected(int index) {
		if (tab != null) {
			for (int i = 0; i < tab.Length; i++) {
				if (i != index) {
					tab[i].Deselect(tab.Length);
				}
			}
			TabSelected(index);
		}
	}

}
