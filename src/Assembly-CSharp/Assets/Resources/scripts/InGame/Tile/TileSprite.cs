/*
 * Resolves sprite names for board tiles and sizes the tile's UISprite. GetTileSpriteName maps
 * bomb, explosive and special types to fixed names, then overrides Basic and types 101 to 200 with
 * a colour block name; unmapped types give null. SetTileSprite applies the name only when it is
 * non-null, then scales the sprite from GameManager's tile size by type group and hides virus
 * types. The other setters build names for marble, dwarf and time bomb tiles.
 */
using UnityEngine;

public class TileSprite : MonoBehaviour {
	
	public UISprite sprite;

	public static string GetTileSpriteName(ETileType _t)
	{
		// The Invalid colour only shows up for Basic and the 101 to 200 range, where its value
		// goes into the "block_" name.
		return GetTileSpriteName(ETileColor.Invalid, _t, false, false);
	}

	/// <summary>
	/// _isTouched and _decayed are not read when building the name.
	/// </summary>
	public static string GetTileSpriteName(ETileColor color, ETileType type, bool _isTouched, bool _decayed)
	{
		string spriteName = null;
	
		int colorValue = (int)color;
		
		string tmmPrefix = "boss_me_";
		string commonExpPrefix = "explosive_";
		
		switch (type)
		{
		case ETileType.Bomb_M4:
			spriteName = tmmPrefix + "bomb_4_0";
			break;
		case ETileType.Bomb_M5:
			spriteName = tmmPrefix + "bomb_5_0";
			break;
		case ETileType.Bomb_M6:
			spriteName = tmmPrefix + "bomb_6_0";
			break;
		case ETileType.Bomb_Cross:
			spriteName = tmmPrefix + "bomb_c46";
			break;
		case ETileType.Bomb_Edge:
			spriteName = tmmPrefix + "bomb_c45";
			break;
		case ETileType.Bomb_BigM6:
			spriteName = tmmPrefix + "bomb_c56";
			break;
		case ETileType.Explosive_Hor:
			spriteName = "combo_line_1";
			break;
		case ETileType.Explosive_Ver:
			spriteName = "combo_line_0"; 
			break;
		case ETileType.Explosive_SmallBomb:
			spriteName = commonExpPrefix + "sbomb";
			break;
		case ETileType.Explosive_BigBomb:
			spriteName = commonExpPrefix + "bbomb";
			break;
		case ETileType.Explosive_AllBomb:
			spriteName = commonExpPrefix + "all";
			break;
		case ETileType.Explosive_3COMBO:
			spriteName = "3_combo";
			break;
		case ETileType.Explosive_CrossDiagonal:
			spriteName = "combo_item0";
			break;
		case ETileType.Explosive_Chess:
			spriteName = "combo_item1";
			break;
		case ETileType.Explosive_5COMBO:
			spriteName = "5_combo";
			break;
		case ETileType.Explosive_7COMBO:
			spriteName = "7_combo";
			break;
		case ETileType.Treasure:
			spriteName = "chest_box";
			break;
		case ETileType.Bomb_Special:
			spriteName = "special_bomb";
			break;
		case ETileType.Bomb_Clear:
			spriteName = "all_bomb";
			break;
		case ETileType.Garbage:
			spriteName = "junk";
			break;
		case ETileType.Mirror_Target:
		case ETileType.Mirror_Disabled:
			spriteName = "mirror";
			break;
		default:
			break;
		}
		
		// This runs after the switch, so for these types the colour block replaces anything set
		// above. For example, Basic with colour value 3 gives "block_3".
		if (type == ETileType.Basic || ((int)type > 100 && (int)type < 201))
		{
			spriteName = "block_" + colorValue;
		}
		
		return spriteName;
	}
	
	public void SetMarbleTileSprite(int _id){
		// _id is zero-based while the sprite names start at 1, so id 0 gives "ingredient_1".
		string spName = "ingredient_"+(_id+1);
		sprite.spriteName = spName;
		Vector3 size = GameManager.Instance.GetTileSize();
		// The sprite covers 72% of a tile, so a 100×100 tile gives a 72×72 sprite.
		size *= 0.72f;
		sprite.width = (int)size.x;
		sprite.height = (int)size.y;
		sprite.depth = 10;
	}
	
	public void SetDwarfSprite(ETileColor _color, int _index, int _count){
		// A negative index marks the fever variant, which appends "_hat". _count is not read.
		bool feverDwarf = (_index < 0)? true : false;
	
		int colorValue = (int)_color;
		string spName = "dwarf_"+(colorValue);
		if(feverDwarf){
			spName += "_hat";
		}
		
		sprite.spriteName = spName;
	}
	
	/// <summary>
	/// Time bombs use the plain colour block sprite. The index and count are ignored.
	/// </summary>
	public void SetTimeBombSprite(ETileColor _color, int _index, int _count){
		int colorValue = (int)_color;
		string spName = "block_"+(colorValue);
		sprite.spriteName = spName;
	}
	
	public void SetTileSprite (ETileColor tileColor, ETileType tileType, bool isTouched, bool decayed)
	{
		string spriteName = GetTileSpriteName(tileColor, tileType, isTouched, decayed);
		// Null means the type has no mapping, and the sprite keeps whatever name it already had.
		if (spriteName != null)
		{
			sprite.spriteName = spriteName;
		}
		
		Vector3 size = GameManager.Instance.GetTileSize();
		
		// These ranges depend on enum declaration order. Types between the start markers and
		// VerticalBomb or Explosive_SmallBomb grow 1.17×, so a 100 px tile becomes 117 px.
		if(tileType > ETileType.__Bomb_Start__ && tileType < ETileType.VerticalBomb){
			size *= 1.17f;
		}else if (tileType > ETileType.__Explosive_Start__ && tileType < ETileType.Explosive_SmallBomb) {
			size *= 1.17f;
		}else if (tileType == ETileType.Basic) {
			size *= 1.03f;
		}else{
			size *= 1.04f;
		}

		// Virus tiles are made transparent, but they are still sized below.
		if (tileType == ETileType.Virus || tileType == ETileType.WeakVirus)
		{
			sprite.alpha = 0;
		}
		else
		{
			sprite.alpha = 1;
		}
		// The casts truncate, so 1.03 × 75 = 77.25 becomes 77.
		sprite.width = (int)size.x;
		sprite.height = (int)size.y;
	}

}
