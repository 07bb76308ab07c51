/*
 * Shows a panel with a fixed waiting message, scaling bg up over half a second; OnNoClick scales
 * it down and then deactivates the object.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class VideoSaveTips : MonoBehaviour {

	public Transform bg;
	
	public void Show(){
		gameObject.SetActive (true);
		bg.Find ("Info").GetComponent<Text>().text = "视频保存中，请等待...";
		bg.localScale = Vector3.zero;
		bg.DOScale (Vector3.one, 0.5f);
	}
	public void OnNoClick(){
		bg.DOScale (Vector3.zero, 0.5f).OnComplete(() => {
			gameObject.SetActive (false);
		});
	}

	void Start () {
		
	}
	
	void Update () {
		
	}
}
