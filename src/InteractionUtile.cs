/*
 * Switches the input components of sprite objects (SpriteDrag, SpriteTouch and BoxCollider2D) on
 * or off, either on one object or on an object and its children. It also locks a UI button, with
 * an optional timed release. It is reached through one lazily created shared instance and holds no
 * state of its own.
 */
using UnityEngine;
using UnityEngine.UI;

public class InteractionUtile
{
	private static InteractionUtile interactionUtile;

	/// <summary>
	/// Created on first access. It is a plain class rather than a component, so it belongs to no
	/// scene.
	/// </summary>
	public static InteractionUtile instance
	{
		get
		{
			if (InteractionUtile.interactionUtile == null)
			{
				InteractionUtile.interactionUtile = new InteractionUtile();
			}
			return InteractionUtile.interactionUtile;
		}
	}

	/// <summary>
	/// Expects both SpriteDrag and BoxCollider2D on pGO, since GetComponent gives null when one is
	/// absent; the same holds for EnableTouchAndCollider.
	/// </summary>
	public void EnableDragAndCollider(UnityEngine.GameObject pGO)
	{
		pGO.GetComponent<SpriteDrag>().enabled = true;
		pGO.GetComponent<UnityEngine.BoxCollider2D>().enabled = true;
	}

	public void DisableDragAndCollider(UnityEngine.GameObject pGO)
	{
		pGO.GetComponent<SpriteDrag>().enabled = false;
		pGO.GetComponent<UnityEngine.BoxCollider2D>().enabled = false;
	}

	public void EnableTouchAndCollider(UnityEngine.GameObject pGO)
	{
		pGO.GetComponent<SpriteTouch>().enabled = true;
		pGO.GetComponent<UnityEngine.BoxCollider2D>().enabled = true;
	}

	/// <summary>
	/// Unlike the other single-object methods, this one tolerates either component being absent.
	/// </summary>
	public void DisableTouchAndCollider(UnityEngine.GameObject pGO)
	{
		if (pGO.GetComponent<SpriteTouch>() != null)
		{
			pGO.GetComponent<SpriteTouch>().enabled = false;
		}
		if (pGO.GetComponent<UnityEngine.BoxCollider2D>() != null)
		{
			pGO.GetComponent<UnityEngine.BoxCollider2D>().enabled = false;
		}
	}

	/// <summary>
	/// GetComponentsInChildren also returns components on go itself. It skips children whose
	/// GameObject is inactive, because includeInactive defaults to false. The other plural methods
	/// below work the same way.
	/// </summary>
	public void DisableDrags(UnityEngine.GameObject go)
	{
		SpriteDrag component = go.transform.GetComponent<SpriteDrag>();
		if (component != null)
		{
			component.enabled = false;
		}
		SpriteDrag[] componentsInChildren = go.transform.GetComponentsInChildren<SpriteDrag>();
		for (int i = 0; i < componentsInChildren.Length; i++)
		{
			SpriteDrag spriteDrag = componentsInChildren[i];
			if (spriteDrag != null)
			{
				spriteDrag.enabled = false;
			}
		}
	}

	public void EnableDrags(UnityEngine.GameObject go)
	{
		SpriteDrag component = go.transform.GetComponent<SpriteDrag>();
		if (component != null)
		{
			component.enabled = true;
		}
		SpriteDrag[] componentsInChildren = go.transform.GetComponentsInChildren<SpriteDrag>();
		for (int i = 0; i < componentsInChildren.Length; i++)
		{
			SpriteDrag spriteDrag = componentsInChildren[i];
			if (spriteDrag != null)
			{
				spriteDrag.enabled = true;
			}
		}
	}

	public void DisableTouches(UnityEngine.GameObject go)
	{
		SpriteTouch component = go.transform.GetComponent<SpriteTouch>();
		if (component != null)
		{
			component.enabled = false;
		}
		SpriteTouch[] componentsInChildren = go.transform.GetComponentsInChildren<SpriteTouch>();
		for (int i = 0; i < componentsInChildren.Length; i++)
		{
			SpriteTouch spriteTouch = componentsInChildren[i];
			if (spriteTouch != null)
			{
				spriteTouch.enabled = false;
			}
		}
	}

	public void EnableTouches(UnityEngine.GameObject go)
	{
		SpriteTouch component = go.transform.GetComponent<SpriteTouch>();
		if (component != null)
		{
			component.enabled = true;
		}
		SpriteTouch[] componentsInChildren = go.transform.GetComponentsInChildren<SpriteTouch>();
		for (int i = 0; i < componentsInChildren.Length; i++)
		{
			SpriteTouch spriteTouch = componentsInChildren[i];
			if (spriteTouch != null)
			{
				spriteTouch.enabled = true;
			}
		}
	}

	public void DisableBoxColliders(UnityEngine.GameObject go)
	{
		UnityEngine.BoxCollider2D component = go.transform.GetComponent<UnityEngine.BoxCollider2D>();
		if (component != null)
		{
			component.enabled = false;
		}
		UnityEngine.BoxCollider2D[] componentsInChildren = go.transform.GetComponentsInChildren<UnityEngine.BoxCollider2D>();
		for (int i = 0; i < componentsInChildren.Length; i++)
		{
			UnityEngine.BoxCollider2D boxCollider2D = componentsInChildren[i];
			if (boxCollider2D != null)
			{
				boxCollider2D.enabled = false;
			}
		}
	}

	public void EnableBoxCollider(UnityEngine.GameObject go)
	{
		UnityEngine.BoxCollider2D component = go.transform.GetComponent<UnityEngine.BoxCollider2D>();
		if (component != null)
		{
			component.enabled = true;
		}
		UnityEngine.BoxCollider2D[] componentsInChildren = go.transform.GetComponentsInChildren<UnityEngine.BoxCollider2D>();
		for (int i = 0; i < componentsInChildren.Length; i++)
		{
			UnityEngine.BoxCollider2D boxCollider2D = componentsInChildren[i];
			if (boxCollider2D != null)
			{
				boxCollider2D.enabled = true;
			}
		}
	}

	/// <summary>
	/// When time is above zero, the button becomes interactable again after that delay through
	/// ScheduleManager. With the default -1, or any value up to 0, it stays disabled until other
	/// code re-enables it.
	/// </summary>
	public void DisableButton(UnityEngine.UI.Button btn, float time = -1f)
	{
		btn.interactable = false;
		if (time > 0f)
		{
			ScheduleManager.Schedule(delegate
			{
				btn.interactable = true;
			}, time, false, 1f);
		}
	}
}
