/*
 * A list menu that acts only while focused. While enabled, it listens for MegaInput's step events:
 * a vertical step wraps the selection and redraws every item, and a horizontal step goes to the
 * selected item's value. Fire1 or Submit accepts the selected item according to its type.
 */
using UnityEngine;

public class MegaMenu : MegaUI
{
	public MegaMenuItem[]	items;
	public int				selected;

	public override void Setup()
	{
		base.Setup();
		ShowSelected();
	}

	public override void OnEnable()
	{
		base.OnEnable();
		MegaInput.vStep += VStep;
		MegaInput.hStep += HStep;
	}

	public override void OnDisable()
	{
		base.OnDisable();
		MegaInput.vStep -= VStep;
		MegaInput.hStep -= HStep;
	}

	void VStep(int sign)
	{
		if (!focused || items.Length == 0)
			return;

		// A positive axis is up, towards the previous item.
		selected = MegaHelp.IndexStep(selected, items.Length, -sign);
		ShowSelected();

		if (MegaSounds.instance)
			MegaSounds.instance.Next();
	}

	void HStep(int sign)
	{
		if (focused && items.Length > 0 && items[selected].type == MegaMenuItem.MegaItemType.MegaValue)
			items[selected].megaValue.Next(sign);
	}

	void ShowSelected()
	{
		for (int i = 0; i < items.Length; i++)
		{
			if (items[i].cg)
				items[i].cg.alpha = (i == selected) ? 1f : 0.5f;

			if (items[i].text)
				items[i].text.color = (i == selected) ? Color.white : Color.grey;
		}
	}

	public override void Update()
	{
		base.Update();

		if (!focused)
			return;

		if (Input.GetButtonDown("Fire1") || Input.GetButtonDown("Submit"))
			Accept();
	}

	public override void Accept()
	{
		if (items.Length == 0)
			return;

		MegaMenuItem item = items[selected];

		if (MegaSounds.instance)
			MegaSounds.instance.Accept();

		switch (item.type)
		{
			case MegaMenuItem.MegaItemType.Button:
				item.buttonEvent.Invoke();
				// Button items run their event first; then, if loadLevel is set, the link is
				// loaded as a scene name.
				if (item.loadLevel)
					MegaManager.instance.LoadLevelByName(item.link);
				break;
			case MegaMenuItem.MegaItemType.MegaValue:
				item.megaValue.Accept();
				break;
			case MegaMenuItem.MegaItemType.URL:
				Application.OpenURL(item.link);
				break;
			case MegaMenuItem.MegaItemType.Menu:
				NextMenu(item.nextMenu);
				break;
		}
	}
}
