/*
 * Snapshots a game object's world position, active flag, DynamicAsset url and SpriteRenderer
 * sorting settings with CacheData, and writes them back with ResetData. CacheData has to run
 * first; otherwise ResetData applies the field values as they stand, such as a zero position.
 */
using UnityEngine;

public class GameObjectCache : MonoBehaviour
{
	public int _sortingOrder;
	public Vector3 _postion = Vector3.zero;
	public string _sortingLayerName = "Default";
	public bool _active;
	public string _url = string.Empty;

	public void CacheData()
	{
		_postion = gameObject.transform.position;
		_active = gameObject.activeSelf;

		// Both components are optional: a value is captured, and later restored, only when that
		// component is on this object.
		DynamicAsset da = gameObject.GetComponent<DynamicAsset>();
		if (da != null)
		{
			_url = da.url;
		}

		SpriteRenderer sr = gameObject.GetComponent<SpriteRenderer>();
		if (sr != null)
		{
			_sortingOrder = sr.sortingOrder;
			_sortingLayerName = sr.sortingLayerName;
		}
	}

	public void ResetData()
	{
		gameObject.transform.position = _postion;
		gameObject.SetActive(_active);

		DynamicAsset da = gameObject.GetComponent<DynamicAsset>();
		if (da != null)
		{
			da.url = _url;
		}

		SpriteRenderer sr = gameObject.GetComponent<SpriteRenderer>();
		if (sr != null)
		{
			sr.sortingOrder = _sortingOrder;
			sr.sortingLayerName = _sortingLayerName;
		}
	}
}
