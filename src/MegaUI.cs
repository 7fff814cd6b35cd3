/*
 * Base for menu screens built on a CanvasGroup. Only a focused screen reads input in Update.
 * NextMenu hands focus to another screen by activating it and then deactivating this one. Setup
 * runs once, on the first enable: it hides an unfocused screen and activates a focused one.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.UI;

[RequireComponent(typeof(CanvasGroup))]
public class MegaUI : MonoBehaviour
{
	[HideInInspector]
	public RectTransform	t;
	[HideInInspector]
	public CanvasGroup		cg;
	public MegaUI			previousMenu;
	public bool				focused;
	public bool				withFadeIn;
	public bool				withFadeOut;
	public UnityEvent		onActivate;

	private bool			ready;
	private float			h;
	private float			v;
	private float			hTime;
	private float			vTime;
	private Coroutine		fading;

	public virtual void Setup()
	{
		if (!t)
			t = GetComponent<RectTransform>();

		if (!cg)
			cg = GetComponent<CanvasGroup>();

		if (!focused)
		{
			cg.alpha = 0f;
		}
		else
		{
			Activate();
		}
	}

	public virtual void OnEnable()
	{
		if (!ready)
		{
			Setup();
			ready = true;
		}
	}

	public virtual void OnDisable()
	{
		
	}

	public virtual void Activate()
	{
		if(t.parent.GetComponent<MegaAlign>())
			t.parent.GetComponent<MegaAlign>().AlignMenuByTransform(t);

		onActivate.Invoke();
		StartCoroutine(Activation());
	}

	public virtual void Deactivate()
	{
		StopAllCoroutines();
		cg.alpha = 0f;
		focused = false;
	}

	public virtual void Update()
	{
		if (!focused)
			return;

		if (Input.GetButtonDown("Cancel"))
		{
			if (previousMenu)
				NextMenu(previousMenu);
		}
	}

	public virtual void Accept()
	{

	}

	/// <summary>
	/// focused only becomes true on the new menu at the end of the frame, in Activation, so the
	/// press that caused this switch is not read again by the new menu in this frame.
	/// </summary>
	public virtual void NextMenu(MegaUI new_menu)	
	{
		new_menu.Activate();

		Deactivate();
	}

	public IEnumerator Activation()
	{
		if(withFadeIn)
		{
			yield return new WaitForEndOfFrame();
			focused = true;
			yield return	StartCoroutine(FadeCG(cg, 1, 4f));
		}
		else
		{
			yield return new WaitForEndOfFrame();
			focused = true;
			cg.alpha = 1f;
		}
	}

	/// <summary>
	/// Moves alpha toward the target by speed per unscaled second, so it keeps running while
	/// timeScale is zero; Activation passes speed 4, which takes a quarter second to go from 0 to
	/// 1.
	/// </summary>
	public IEnumerator FadeCG(CanvasGroup cg, float alpha = 0f, float speed = 1f)
	{
		while(cg.alpha != alpha)
		{
			cg.alpha = Mathf.MoveTowards(cg.alpha, alpha, Time.unscaledDeltaTime * speed);
			yield return null;
		}
	}
}
