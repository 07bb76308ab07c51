/*
 * Groups the effect and head paths with a transform and an index.
 */
using UnityEngine;

public struct SupriseEffectInfo {

    public string effectPath;
    public string oriEffectPath;
    public string customHeadPath;

	public Vector3 scale;
	public Vector3 pos;
	public Vector3 rotate;
	public int index;
}
