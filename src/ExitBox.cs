using UnityEngine;
using DG.Tweening;

public class ExitBox : MonoBehaviour {
	public Transform bg;
	public void Show(){
		gameObject.SetActive (true);
		// A close still shrinking is killed, so its end does not hide the box shown again.
		bg.DOKill ();
		bg.localScale = Vector3.zero;
		// Starts from zero scale so that every Show pops in, even if a previous close left it
		// partly scaled.
		bg.DOScale (Vector3.one, 0.5f);
	}
	public void OnNoClick(){
		// The object stays active until the shrink finishes, then hides.
		bg.DOScale (Vector3.zero, 0.5f).OnComplete(() => {
			gameObject.SetActive (false);
		});
	}
	public void OnYesClick(){
		Application.Quit ();
	}
	// Use this for initialization
	void Start () {
		
	}

	// Update is called once per frame
	void Update () {

	}
}
