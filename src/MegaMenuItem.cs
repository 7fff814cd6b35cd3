/*
 * Serializable plain data for one menu entry: its type tag, label Text, CanvasGroup, event,
 * MegaValue, link and next MegaUI, all set in the Inspector.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

[System.Serializable]
public class MegaMenuItem
{
	public enum MegaItemType
	{
		Button,
		MegaValue,
		URL,
		Menu
	}
	public string name;
	public int li;
	public MegaItemType type;
	public Text text;
	public CanvasGroup cg;
	public UnityEvent buttonEvent;
	public MegaValue megaValue;
	public bool loadLevel;
	public string link;
	public MegaUI nextMenu;
}
