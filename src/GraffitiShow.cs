/*
 * Rebuilds a saved picture when the scene starts. Each stored key/value pair from GameData goes,
 * by its key, to a routine that recolours the wall, swaps the graffiti or pattern image by
 * changing a DynamicAsset URL, or tints the graffiti with a hue-shifted material. If an aerosol
 * file path was saved, a coroutine loads that image from disk and adds it as a sprite on the
 * aerosol object.
 */
using UnityEngine;
using System.Collections;

public class GraffitiShow : MonoBehaviour
{
	//データに保存されているデータから描画レイヤーを変更して絵を再現する
	public GameObject wall;
	public GameObject graffiti;
	public GameObject pattern;
	public GameObject aerosol;

	void Start()
	{
		foreach( var p in GameData.instance.GetGraffitiData() )
		{
			Decorate( p.Key, p.Value );
		}
		if( GameData.instance.aerosolPath != null ) StartCoroutine( ShowAerosol() );
	}

	void Update()
	{
	}

	IEnumerator ShowAerosol()
	{
		using( WWW www = new WWW("file://" + GameData.instance.aerosolPath) )
		{
			// Yielding the WWW pauses the coroutine until the file read finishes, so the bytes
			// exist before the texture is filled.
			yield return www;

			bool aerosolLoad = false;
			while( aerosolLoad == true ) yield return null;

			Texture2D tex = new Texture2D( 512, 512 );
			www.LoadImageIntoTexture( tex );
			// LoadImageIntoTexture resizes the 512x512 texture to the image's own size, so this
			// rect covers the whole loaded image.
			var rect = new Rect( 0f, 0f, tex.width, tex.height );
			var sprite = Sprite.Create( tex, rect, Vector2.one * 0.5f );
			var sr = aerosol.AddComponent<SpriteRenderer>();
			sr.sortingLayerName = "Splash";
			sr.sprite = sprite;
		}
	}

	void Decorate( string pSortName, int pItemIndex )
	{
		Debug.Log ("showDecoration: " + pSortName + pItemIndex);
		switch( pSortName )
		{
		case "c":
			ChangeWallColor( pItemIndex );
			break;
		case "graffiti":
			ChangeGraffiti( pItemIndex );
			break;
		case "graffiti_color":
			ChangeGraffitiColor( pItemIndex );
			break;
		case "pattern":
			ChangePattern( pItemIndex );
			break;
		// "aerosol" and unknown keys do nothing here; the aerosol comes from aerosolPath in Start
		// instead.
		case "aerosol":
		default:
			break;
		}
	}

	void ChangeWallColor( int index )
	{
		//切ってきた色を参照する形にしました。
		//これなら色変わったとしても色追加するだけで対応できます
		Color[] wallcolors = new Color[]
		{
			new Color(255,17,0,255)/ 255,
			new Color(203,255,0,255)/ 255,
			new Color(255,123,0,255)/ 255,
			new Color(255,0,177,255)/ 255,
			new Color(131,0,255,255)/ 255,
			new Color(255,0,93,255)/ 255,
			new Color(237,255,0,255)/ 255,
			new Color(0,216,255,255)/ 255,
			new Color(55,255,0,255)/ 255,
			new Color(0,255,144,255)/ 255,
			new Color(255,161,0,255)/ 255,
			new Color(85,255,0,255)/ 255,
		};
		// The division turns 0–255 channel values into Unity's 0–1 range. The index is 1-based
		// here, so index 1 picks the first colour.
		wall.GetComponent<SpriteRenderer>().color = wallcolors [index - 1];
	}

	void ChangeGraffiti( int index )
	{
		// 落書きの絵を変更する index番目の
		graffiti.GetComponent<DynamicAsset>().url = ("game/Stage3/graffiti_" + index + ".png");
	}

	void ChangeGraffitiColor( int index )
	{
		//色の情報はSTAGE3のシーンから参照する形にしました。
		//これなら色増えたとしても色追加するだけで対応できます
		int[] hue = new int[]
		{
			0,68,25,-46,-93,
			-26,60,-175,103,
			150,34,96,-68,
		};

		var mat = Instantiate( Resources.Load<Material>( "Matrial/Graffiti/GraffitiColoring" ) );
		// Unlike the wall colours, the hue table is indexed from 0, so index 0 applies a shift of
		// 0.
		mat.SetInt( "_Hue", hue[ index ] );
		graffiti.GetComponent<SpriteRenderer>().material = mat;
	}

	void ChangePattern( int index )
	{
		// パターンを変更する index番目
		pattern.GetComponent<DynamicAsset>().url = ("game/Stage3/pattern_" + index + ".png");
	}
}
