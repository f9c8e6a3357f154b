/*
 * Button that treats a press as the pointer entering and a release as the pointer leaving, so its
 * highlight follows the press itself with no hover needed.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UIButton : Button, IPointerUpHandler
{
	public override void OnPointerDown(PointerEventData eventData)
	{
		OnPointerEnter(eventData);
		base.OnPointerDown(eventData);
	}

	public override void OnPointerUp(PointerEventData eventData)
	{
		base.OnPointerUp(eventData);
		OnPointerExit(eventData);
	}
}
