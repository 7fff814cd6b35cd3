/*
 * One value-list entry: its label, plus the RectTransform and Text created for it.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class MenuListItem
{
	public string	name;
	public RectTransform t;
	public Text txt;

	public MenuListItem()
	{
	}
}
