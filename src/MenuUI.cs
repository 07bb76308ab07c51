/*
 * Shows an ingredient checklist panel that scales in and out with DOTween and marks entries as
 * they are finished.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;

public class MenuUI : UnityEngine.MonoBehaviour
{
	public MenuUI.Ingredient[] ingredients;

	public UnityEngine.Transform bg;

	private UnityEngine.Transform m_Content;

	public enum Ingredient
	{
		butter50g,
		confectioners_suga100g,
		cream300ml,
		dry_flower_petals_50g,
		egg3,
		flour1kg,
		food_coloring2x3,
		friut200g,
		frosting_pen10g,
		icing_sugar_5g,
		milk_500ml,
		olive200g,
		rainbow_sprinkles100g,
		rose_jam_50g,
		salt5g,
		sugar5g,
		vanilla2drops,
		water300ml,
		watermelon1kg,
		yeast2drops
	}

	private void Start()
	{
		// Expects the panel as child 0, holding the list rows as its own child 0, with one row per
		// Ingredient in enum order.
		this.bg = base.transform.GetChild(0);
		this.m_Content = this.bg.GetChild(0);
		foreach (MenuUI.Ingredient ingredient in this.ingredients)
		{
			// The row index is the enum value; for example, egg3 is row 4. Each listed row is
			// shown with its finished mark, its child 0, hidden.
			this.m_Content.GetChild((int)ingredient).GetChild(0).gameObject.SetActive(false);
			this.m_Content.GetChild((int)ingredient).gameObject.SetActive(true);
		}
	}

	public void Show()
	{
		this.bg.localScale = UnityEngine.Vector3.zero;
		base.transform.localScale = UnityEngine.Vector3.one;
		this.bg.DOScale(UnityEngine.Vector3.one, 0.5f);
	}

	public void Close()
	{
		this.bg.DOScale(UnityEngine.Vector3.zero, 0.5f).OnComplete(delegate
		{
			// Zeroing the root scale after the tween also reverses what Show set.
			base.transform.localScale = UnityEngine.Vector3.zero;
		});
	}

	public bool HasItem(MenuUI.Ingredient id)
	{
		foreach (MenuUI.Ingredient ingredient in this.ingredients)
		{
			if (ingredient == id)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Ingredients not in this menu's list are ignored.
	/// </summary>
	public void SetItemFinished(MenuUI.Ingredient id)
	{
		if (this.HasItem(id))
		{
			this.m_Content.GetChild((int)id).GetChild(0).gameObject.SetActive(true);
		}
	}

	private void Update()
	{
	}
}
