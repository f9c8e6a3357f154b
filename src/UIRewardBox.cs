/*
 * Shows one reward with its icon, localized name and an "x" count, and records CLOSE when the
 * close button is clicked; callers poll GetValue and hide the box themselves.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIRewardBox : MonoBehaviour {
	public enum VALUE
	{
		NONE = 0,
		CLOSE
	}
	[SerializeField]private UIPanelAnimator rewardWindow;
	[SerializeField]private LocalizedText itemName;
	[SerializeField]private Text itemCount;
	[SerializeField]private Image itemIcon;

	VALUE value;

    public bool IsVisible { get; set; }
	public bool IsHidden
	{
		get { return rewardWindow.gameObject.activeInHierarchy; }
	}

	/// <summary>
	/// With clear set, the stored value resets after it is read, so one click is handled only once.
	/// </summary>
	public VALUE GetValue(bool clear)
	{
		VALUE v = value;

		if (clear)
		{
			value = UIRewardBox.VALUE.NONE;
		}

		return v;
	}

	public void ShowReward(string idName, int count, Sprite spr)
	{
		itemIcon.sprite = spr;
		itemName.UpdateText(idName);
		itemCount.text = "x" + count;
		rewardWindow.Show();

		IsVisible = true;

		SoundManager.PlaySfx(SoundManager.SfxIndex.REWARD, 0.5f);
	}

	public void Hide()
	{
        IsVisible = false;
		rewardWindow.Hide();
	}

	public void OnClick_Close()
	{
		SoundManager.PlaySfx(SoundManager.SfxIndex.CURSOR2, 0.5f);
		value = UIRewardBox.VALUE.CLOSE;
	}

	void Start () {
	}

	void Update () {

	}
}
