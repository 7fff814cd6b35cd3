/*
 * Value picker placed beside a menu label. Start builds named items for the chosen type and reads
 * the starting index from Screen, QualitySettings or PlayerPrefs. It then creates one Text child
 * per item inside the Content rect. Each index change slides the content so the chosen item sits
 * at its origin, writes the value back to where it was read, and updates an optional camera view
 * point. Accept applies a resolution or flips a toggle.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.Events;

public class MegaValue : MonoBehaviour
{
	public enum ValueType
	{
		Custom,
		Resolutions,
		Toggle,
		Slider,
		Counter
	}
	[HideInInspector]
	public RectTransform t;
	[HideInInspector]
	public RectTransform tContent;
	[HideInInspector]
	public RectTransform tParent;
	[HideInInspector]
	public int index;
	[HideInInspector]
	public int length;
	[HideInInspector]
	public int width;
	[HideInInspector]
	public Text defTxt;
	public string	prefs;
	private Resolution[] ress;
	public ValueType type;
	public MenuListItem[] items;
	public MegaCameraViewPoint viewPoint;
	public UnityEvent	acceptEvent;
	private Coroutine wait;

	void Start()
	{
		t = GetComponent<RectTransform>();
		tContent = t.Find("Content").GetComponent<RectTransform>();
		tParent = t.parent.GetComponent<RectTransform>();
		defTxt = tParent.GetComponent<Text>();

		if (type == ValueType.Resolutions)
		{
			ress = Screen.resolutions;

			items = new MenuListItem[ress.Length];
			for (int i = 0; i < items.Length; i++)
			{
				items[i] = new MenuListItem();
				items[i].name = string.Format("{0}X{1}", ress[i].width, ress[i].height);

				// index ends at the last listed resolution matching the current width and height;
				// with no match it keeps its Inspector value.
				if (Screen.currentResolution.width == ress[i].width)
				{
					if (Screen.currentResolution.height == ress[i].height)
					{
						index = i;                           
					}
				}
			}
		}
		else if (type == ValueType.Toggle)
		{
			items = new MenuListItem[2];
			items[0] = new MenuListItem();
			items[1] = new MenuListItem();
			items[0].name = "Off";
			items[1].name = "On";
		}
		else if (type == ValueType.Slider)
		{
			items = new MenuListItem[101];
			for (int i = 0; i < items.Length; i++)
			{
				items[i] = new MenuListItem();
				// 101 entries label 0% to 100% in steps of one; for example, item 25 gives 25 *
				// 100 / 100 = 25%.
				items[i].name = string.Format("{0}%", i * 100f / (items.Length - 1));
			}
		}
		else if (type == ValueType.Counter)
		{
			items = new MenuListItem[3];
			for (int i = 0; i < items.Length; i++)
			{
				items[i] = new MenuListItem();
				items[i].name =  string.Format("#{0}",(i+1)) ;
			}
		}

		// fullScreen maps to 0 or 1 and vSyncCount is used as it is; any other key is a
		// PlayerPrefs int clamped into the item range, and a missing key reads as 0.
		if (prefs != string.Empty)
		{
			if (prefs == "fullScreen")
			{
				index = (Screen.fullScreen) ? 1 : 0;
			}
			else if (prefs == "vSyncCount")
			{
				index = QualitySettings.vSyncCount;
            }
			else
			{
				index = Mathf.Clamp(PlayerPrefs.GetInt(prefs), 0, items.Length - 1);
			}
		}

		length = items.Length;

		if (length > 0)
		{
			StartCoroutine(Setup());
		}
	}

	IEnumerator Setup()
	{
		CalculateWidth();
		CreateAndSetItems();

		yield return new WaitForEndOfFrame();

		CorrectSize();

		yield return new WaitForEndOfFrame();

		// Positions are read only after two end-of-frame waits, so they reflect the children as
		// they stand after creation and resizing.
		Vector3 newPos = -items[index].t.localPosition;
		tContent.localPosition = newPos;
	}

	/// <summary>
	/// Width is the longest name's length times the font size, e.g. "Off"/"On" at size 14 gives 3 × 14 = 42.
	/// </summary>
	public void CalculateWidth()
	{
		int max = 0;

		for (int i = 0; i < length; i++)
		{
			max = Mathf.Max(max, items[i].name.Length);
		}

		width = max * defTxt.fontSize;
	}

	public void CreateAndSetItems()
	{
		for (int i = 0; i < length; i++)
		{
			GameObject child = new GameObject("Value");
			items[i].t = child.AddComponent<RectTransform>();
			items[i].t.SetParent(tContent);
			items[i].t.localScale = Vector3.one;

			items[i].txt = child.AddComponent<Text>();
			items[i].txt.text = items[i].name;
			items[i].txt.verticalOverflow = VerticalWrapMode.Overflow;
			items[i].txt.font = defTxt.font;
			items[i].txt.fontSize = defTxt.fontSize;
		}
	}

	public void CorrectSize()
	{
		// The box sits half its width plus 10 to the right of its anchor; a width of 42 gives x =
		// 21 + 10 = 31.
		t.anchoredPosition = new Vector3(width / 2 + 10, 0, 0);
		t.sizeDelta = new Vector2(width, tParent.sizeDelta.y);
		tContent.sizeDelta = new Vector2(width, tParent.sizeDelta.y);

		for (int i = 0; i < length; i++)
		{
			items[i].t.sizeDelta = new Vector2(width, tContent.sizeDelta.y);
			items[i].t.localScale = Vector3.one;
		}
	}

	public void Accept()
	{
		if (type == ValueType.Resolutions)
		{
			Screen.SetResolution(ress[index].width, ress[index].height, Screen.fullScreen);
		}
		else if (type == ValueType.Toggle)
		{
				// A toggle flips between its two items: index 1 steps by -1 and index 0 steps by
				// +1.
				if(index > 0)
					Next(-1);
				else
					Next(1);
		}
	}

	public void Next(int step)
	{
		if (wait != null)
			StopCoroutine(wait);

		wait = StartCoroutine(NextCo(step));
	}

	IEnumerator NextCo(int step)
	{
		// The new index comes from MegaHelp.IndexStepClamped over the item count, and the content
		// is then moved at once so that item lands at its origin.
		index = MegaHelp.IndexStepClamped(index, items.Length, step);

		Vector3 newPos = -items[index].t.localPosition;
		tContent.localPosition = newPos;

		if (prefs != string.Empty)
		{
			if (prefs == "fullScreen")
			{
				Screen.fullScreen = index > 0;
			}
			else if (prefs == "vSyncCount")
			{
				QualitySettings.vSyncCount = index;
			}
			else
			{
				PlayerPrefs.SetInt(prefs, index);
			}
		}

		if(viewPoint != null)
		{
			viewPoint.SetTarget(index);
		}

		// tContent was just set to newPos, so this loop ends on its first check unless something
		// else moves the content; Next stops any earlier run before starting a new one.
		while (tContent.localPosition != newPos)
		{
			yield return null;
		}
	}
}
