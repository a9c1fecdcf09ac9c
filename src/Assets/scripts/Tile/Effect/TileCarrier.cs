using UnityEngine;
using System.Collections.Generic;

// SpriteLoader가 스프라이트를 로드하면 Async 함수의 콜백에서 Tile에게 전해주는 대신, 이 곳을 거쳐가도록 한다.
public class TileCarrier : MonoBehaviour {

	// Tile 객체들을 추가해 둘 리스트
	List<Tile> cachedTiles;

	// Tile 객체들을 자체 리스트에 저장한다.
	public void push(Tile _t)
	{
		cachedTiles.Add(_t);
	}

	// 로딩됐던 Tile 객체들을 찾아 제공해주는 함수. 아직 로딩이 끝나지 않았다면 null을 return한다.
	public Tile pop()
	{
        if (cachedTiles == null || cachedTiles.Count <= 0)
        {
            return null;
        }
		Tile k = cachedTiles[cachedTiles.Count - 1];
		cachedTiles.Remove(k);
		return k;
	}

	// Use this for initialization
	void Awake () {
		cachedTiles = new List<Tile>();
	}
	// Called when terminated
	void OnDestroy () {
		cachedTiles.Clear();
	}
	
}
