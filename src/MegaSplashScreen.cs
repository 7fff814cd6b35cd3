/*
 * MegaUI screen that, while focused, moves on to nextMenu when Fire1 is pressed.
 */
using UnityEngine;
using UnityEngine.UI;

public class MegaSplashScreen : MegaUI
{
	public MegaMenu nextMenu;

	public override void Update()
	{
		base.Update();

		if (!focused)
			return;

		if (Input.GetButtonDown("Fire1"))
		{
			NextMenu(nextMenu);
		}
	}
}
