/*
 * Builds swamp tiles on the board from the current map's swamp coordinates and keeps a spinning
 * overlay on each. Start reads the coordinate list and, only when it is non-empty, creates one
 * base sprite and one overlay sprite per coordinate at the same board position. Update turns every
 * overlay to one shared angle each frame. isSwampExist checks the coordinate list, and
 * removeAllSwamp destroys both sprite sets without changing that list.
 */
using UnityEngine;
using System.Collections.Generic;

public class SwampManager : MonoBehaviour {
	
	public GameObject tileBoard;

	private static SwampManager __instance;
	/// <summary>
	/// Looks up the scene's SwampManager on first access and caches it. While none is found it
	/// returns null and searches again on the next access.
	/// </summary>
	public static SwampManager Instance {
		get {
			if( __instance == null ) {
				__instance = FindObjectOfType<SwampManager>( );
			}

			return __instance ;
		}
	}
	
	List< StCoordData > swampDataList;
	/// <summary>
	/// swampSpriteList and swampAniSpriteList grow together, so each coordinate has one base sprite
	/// and one overlay.
	/// </summary>
	List< UISprite > swampSpriteList;
	List< UISprite > swampAniSpriteList;
	
	// Use this for initialization
	void Start ( ) {
		swampDataList = GameManager.mapData.getSwampPosDataList();
		
		swampSpriteList = new List< UISprite >();
		swampAniSpriteList = new List< UISprite >() ;
		if( swampDataList != null && swampDataList.Count > 0 ) {
			makeSwamp( );
		}
		
		rotateTimer = 0.0f;
	}
	
	private void makeSwamp( ) {
		UIAtlas atlas = AtlasLoader.Loader.atlas;
		foreach( StCoordData swampData in swampDataList ) {
			swampSpriteList.Add( makeSwampSprite( swampData.row, swampData.col, atlas  ) );
		}
	}
	
	private UISprite makeSwampSprite( int _row, int _col, UIAtlas _atlas ) {
		UISprite swampSprite = NGUITools.AddSprite( tileBoard, _atlas, "swamp" );
		swampSprite.width = GameManager.Instance.tileWidth;
		swampSprite.height = GameManager.Instance.tileHeight;
		swampSprite.depth = 1;
		swampSprite.transform.localPosition = Utility.PositionWithRowNCol( _row, _col );
		
		UISprite aniSwampSprite = NGUITools.AddSprite( tileBoard, _atlas, "swamp_circle" );
		aniSwampSprite.width = GameManager.Instance.tileWidth;
		aniSwampSprite.height = GameManager.Instance.tileHeight;
		// Depth 2 draws the rotating circle above the depth 1 base sprite.
		aniSwampSprite.depth = 2;
		aniSwampSprite.transform.localPosition = swampSprite.transform.localPosition;
		swampAniSpriteList.Add( aniSwampSprite );
		
		return swampSprite;
	}
	
	float rotateTimer;
	void Update ( ) {
		rotateTimer += Time.deltaTime;
		float tLimit = 11.0f;
		// Subtracting the limit instead of zeroing keeps the overshoot, so the spin stays smooth
		// across the wrap.
		if( rotateTimer > tLimit ) {
			rotateTimer -= tLimit;
		}
		// One full turn takes 11 seconds. For example, a timer of 5.5 gives 5.5 × 360 / 11 = 180
		// degrees.
		float angle = rotateTimer * (360.0f/tLimit) ;
		if( angle > 360.0f ) {
			angle -= 360.0f;
		}
		Quaternion rotation = Quaternion.Euler( new Vector3( 0.0f ,0.0f, angle ) );
		foreach( var obj in swampAniSpriteList ) {
			obj.transform.rotation = rotation ;
		}
		
	}
	
	public bool isSwampExist ( int _row, int _col ) {
		// This is a linear scan that matches only an exact row and column pair.
		foreach( var _swampData in swampDataList ) {
			if( _swampData.row == _row && _swampData.col == _col )
				return true;
		}
		return false;
	}
	
	public void removeAllSwamp() {
		foreach( UISprite _obj in swampSpriteList ) {
			Destroy( _obj.gameObject );
		}
		swampSpriteList.Clear();
		foreach( UISprite _obj in swampAniSpriteList ) {
			Destroy( _obj.gameObject );
		}
		swampAniSpriteList.Clear();
	}
}
