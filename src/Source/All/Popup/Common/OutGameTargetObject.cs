/*
 * Fills an out-of-game goal display from the map's first success type: marble gathering fills up
 * to two icon and count slots, and other types write current over required count into one label.
 */
using UnityEngine;
using System.Collections.Generic;

public class OutGameTargetObject : MonoBehaviour
{
	public UILabel countLabel;
	public UISprite[] marbleSprites;
	public UILabel[] marbleLabels;

	public void setMapData(MapData _mData)
	{
		EGameSuccessType _successType = _mData.firstSuccessType;
		if (_successType == EGameSuccessType.GatherMarble) {
			// Marble indexes come from GameManager.mapData rather than the _mData argument, and
			// only the first two are shown.
			List<int> _indexes = GameManager.mapData.allMarbleIndex;
			for (int _i = 0; _i < 2; ++_i) {
				UISprite _sprite = marbleSprites[_i];
				UILabel _label = marbleLabels[_i];
				if (_i < _indexes.Count) {
					MarbleData _marbleData = GameDataManager.Instance.getMarbleData(_indexes[_i]);
					// This is the amount still needed, so requireCount 10 with 3 gathered reads
					// "7/10", and marbleID 0 uses sprite "ingredient_1".
					int _needCount = _marbleData.requireCount - GameManager.Instance.gatheredMarbleCount(_marbleData.marbleID);
					_sprite.spriteName = "ingredient_" + (_marbleData.marbleID + 1).ToString();
					_label.text = _needCount.ToString() + "/" + _marbleData.requireCount.ToString();
				} else {
					// A slot with no marble behind it is removed from the pool.
					GameObjectPool.Destroy(_sprite.gameObject);
					GameObjectPool.Destroy(_label.gameObject);
				}
			}
		} else {
			// Any type other than the two below leaves both values at -1, so the label reads
			// "-1/-1".
			int _count = -1;
			int _reqCount = -1;
			switch (_mData.firstSuccessType) {
				case EGameSuccessType.KillEveryMonster:
					_count = GameManager.Instance.getAlienCount();
					_reqCount = GameManager.Instance.getMaxAlienCount();
					break;
				case EGameSuccessType.ShootDwarf:
					_count = GameManager.Instance.dwarfCount;
					_reqCount = GameManager.Instance.reqDwarfCount;
					break;
			}
			countLabel.text = _count.ToString() + "/" + _reqCount.ToString();
		}
	}
}
