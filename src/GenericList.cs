/*
 * List widget whose items are numbered by their position at Start and report selection back to it,
 * which moves the cursor and plays a sound.
 */
using UnityEngine;

public class GenericList : UIList {

	public GenericList()
	{}

	protected override void Start ()
	{
		base.Start();
		
		itemCount = itemList.Count;
		
		for (int i = 0; i < itemList.Count; i++)
		{
			itemList[i].Index = i;
		}
		
		foreach(UIListItem item in itemList)
		{
			// Items added after Start get no index or subscription; OnDestroy removes exactly
			// these handlers.
			item.ItemSelected += UpdateSelectionIndex;
		}
	}
	
	void OnDestroy ()
	{
		foreach(UIListItem item in itemList)
		{
			item.ItemSelected -= UpdateSelectionIndex;
		}
	}
	
	protected override void Update ()
	{
		base.Update();
	}
	
	public void UpdateSelectionIndex (int index)
	{
		selectedItemIndex = index;
		
		if (cursorImage != null)
			cursorImage.transform.position = itemList[index].CursorAnchor.position;
		
		SoundManager.PlaySfx(SoundManager.SfxIndex.CURSOR1, 0.5f);
	}
}
