/*
 * Static helpers used across the game. They map screen and touch input into UI coordinates centred
 * on the screen and sized by the NGUI UIRoot. They also read values out of XML "Row" elements,
 * using "-" as the missing-string marker, and convert between tile row/column and world positions
 * through GameManager. Small values, lists and dictionaries are stored as delimited UTF-8 text
 * through NGUITools, and game enums map to colours, score types and localized text. The UIRoot and
 * camera are found lazily and cached.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;
using System.Text;

public class Utility : MonoBehaviour {

	/*==========================================================================================

	G L O B A L   T Y P E

	==========================================================================================*/
	private static UIRoot  uiRoot;
	/// <summary>
	/// Filled by whichever Camera FindObjectOfType returns first, and searched again once the
	/// cached one is destroyed.
	/// </summary>
	private static Camera mainCamera;
	
	/// <summary>
	/// Looked up again while null, so a missing UIRoot costs a scene search on each read.
	/// </summary>
	public static UIRoot UIRoot {
		get {
			if(uiRoot == null) {
				uiRoot = FindObjectOfType(typeof(UIRoot)) as UIRoot;
			}
			
			return uiRoot;
		}
	}
	
	public static Camera MainCamera {
		get {
			if(mainCamera == null) {
				mainCamera = FindObjectOfType(typeof(Camera)) as Camera;
			}
			
			return mainCamera;
		}
		
	}
	
	public static Vector2 WindowSize {
		get {
			if(UIRoot != null) {
				float height = UIRoot.manualHeight;
				// Width is scaled to keep the screen aspect at the UIRoot's fixed height:
				// 1080x1920 pixels with manualHeight 1280 gives 720x1280.
				float width = Screen.width * height / Screen.height;
				
				return new Vector2( width, height );
			}
			
			return Vector2.zero;
		}
	}
	
	/*==========================================================================================

	G L O B A L   V A R I A B L E

	==========================================================================================*/
	public static float defaultMaxWidth {
		// Three quarters of the UI height, e.g. 960 for a height of 1280.
		get { return WindowSize.y * 0.75f; }
	}
	
	public static float WindowScaleFactor {
		// UI width relative to 480 units, e.g. 1.5 for a width of 720.
		get { return WindowSize.x / 480.0f; }
	}
	
	private static char itemDivider {
		get { return '^'; }
	}
	
	private static char objectDivider {
		get { return ','; }
	}
	
	/*==========================================================================================

	P R I M A R Y   F U N C T I O N

	==========================================================================================*/
	// 터치된 위치를 반환
	public static Vector2 TouchedPosition() {
		// Falls back to the last recorded touch position when no touch is in progress.
		var resultPos = UICamera.lastTouchPosition;
		if(UICamera.currentTouch != null) {
			resultPos = UICamera.currentTouch.pos;
		}
		return PositionInScreen(resultPos);
	}

	/*==========================================================================================

	X M L  (Data)

	==========================================================================================*/
	// Path에 위치하는 특정 Xml로부터 XMLNodeList를 반환
	public static XmlNodeList GetXmlNodeListAt(string _path) {
		TextAsset xmlTA = Resources.Load(_path, typeof(TextAsset)) as TextAsset;
		byte[] bytes = xmlTA.bytes;
		MemoryStream stream = new MemoryStream(bytes);
		
		return GetXmlNodeListWithStream(stream);
	}
	
	// String으로부터 가지는 Xml 데이터를 XmlNodeList로 반환
	public static XmlNodeList GetXmlNodeListWithString(string _s) {
		byte[] bytes = Encoding.UTF8.GetBytes(_s);
		MemoryStream stream = new MemoryStream(bytes);
		
		return GetXmlNodeListWithStream(stream);
	}
	
	private static XmlNodeList GetXmlNodeListWithStream(MemoryStream _stream) {
		XmlTextReader xmlr = new XmlTextReader(_stream);
		// With no resolver, external DTDs and entities are not fetched while loading.
		xmlr.XmlResolver = null;
		XmlDocument xmldoc = new XmlDocument();
		xmldoc.Load(xmlr);
		// Only elements named "Row" are returned, from anywhere in the document.
		XmlNodeList nodeList = xmldoc.GetElementsByTagName("Row");
		
		return nodeList;
	}
	
	// Touch 확장 함수
	// _pos를 Screen에 비례하는 값으로 변환한 값을 반환
	private static Vector2 PositionInScreen(Vector2 _pos) {
		Vector2 resultPos = Vector2.zero;
		Vector2 winSize = WindowSize;
		
		// Viewport coordinates run 0..1; subtracting 0.5 centres them before scaling by the UI
		// size. A touch at viewport (0.75, 0.25) on a 720x1280 UI gives (180, -320).
		Vector3 posOnScreen = MainCamera.ScreenToViewportPoint(_pos);
		
		posOnScreen.x -= 0.5f;
		posOnScreen.y -= 0.5f;
		
		resultPos.x = winSize.x * posOnScreen.x;
		resultPos.y = winSize.y * posOnScreen.y;
		
		return resultPos;
	}
	
	// 전부 터치된 위치를 반환
	public static List<Vector2> AllTouchedPosition() {
		
		List<Vector2> resultList = new List<Vector2>();
		
		// Off iOS and Android the mouse counts as the single touch.
		if(Application.platform != RuntimePlatform.IPhonePlayer && 
			Application.platform != RuntimePlatform.Android) {
			
			Vector2 mousePos = Input.mousePosition;
			resultList.Add(PositionInScreen(mousePos));
			
			return resultList;
		}
		
		for(int i = 0 ; i < Input.touchCount ; i++) {
			Touch touch = Input.GetTouch(i);
			Vector2 touchedPosition = PositionInScreen(touch.position);
			
			resultList.Add(touchedPosition);
		}
	
		return resultList;
		
	}

	// XmlNodeListData에 특정 String으로부터 int값을 반환
	public static int XmlParseInt(XmlNode _node, string _key) {
		if(_node == null || _key == null) {
			CGLog.Error("Wrong Value");
			
			return 0;
		}
		
		if(XmlHasKey(_node, _key) == false) {
			return 0;
		}
		
		try {
			return int.Parse(_node[_key].InnerText);
		} catch(Exception) {
		}
		
		return 0;
	}
	
	// XmlNodeListData에 특정 String으로부터 float값을 반환
	public static float XmlParseFloat(XmlNode _node, string _key) {
		if(_node == null || _key == null) {
			CGLog.Error("Wrong Value");
			
			return 0.0f;
		}
		
		if(XmlHasKey(_node, _key) == false) {
			return 0.0f;
		}
		
		try {
			// The invariant culture fixes '.' as the decimal mark whatever the device's locale.
			return float.Parse(_node[_key].InnerText, System.Globalization.CultureInfo.InvariantCulture);
		} catch(Exception) {
		}
		
		return 0.0f;
	}
	
	// XmlNodeListData에 특정 String으로부터 bool값을 반환
	public static bool XmlParseBool(XmlNode _node, string _key) {
		if(_node == null || _key == null) {
			CGLog.Error("Wrong Value");
			
			return false;
		}
		
		if(XmlHasKey(_node, _key) == false) {
			return false;
		}
		
		// Any non-zero integer means true; text such as "true" fails the integer parse, reads as 0
		// and yields false.
		int parsedIntValue = XmlParseInt(_node, _key);
		if(parsedIntValue == 0) {
			return false;	
		} else {
			return true;
		}
	}
	
	// XmlNodeListData에 특정 String으로부터 String값을 반환
	public static string XmlParseString(XmlNode _node, string _key) {
		if(_node == null || _key == null) {
			return "-";
		}
		
		string result = null;
		if(XmlHasKey(_node, _key) == false) {
			return "-";
		}
		
		try {
			result = _node[_key].InnerText;
			
			return result;
		} catch(Exception) {
			CGLog.Warning("IN THAT KEY : " + _key + " / NODE : " + _node);
			result = "-";
		}
		
		return result;
	}

	public static bool XmlHasKey(XmlNode _node, string _key) {
		if(_node == null || _key == null) {	
			return false;
		}

		// The indexer finds the first child element with this name.
		if(_node[_key] == null) {
			return false;
		}
		
		return true;
	}
	
	// 문자열 Parse에 있어서 정상적으로 파싱 된 문자열인지 확인해줌
	public static bool isParsedStringValid(string _value) {
		if(_value == null) return false;
		if(_value.Equals(string.Empty)) return false;
		if(_value.Equals("-")) return false;
		return true;
	}
	
	// tilestring "1,3,3,1,2,5" 와 같은 문자열을
	// row, col을 특정하여 그 row, col 단위로 toggle값을 가지는 char 배열을 반환한다.
	public static System.Char[] CharListFromString(string _s, int _row, int _col) {
		if(_s.Equals("-")) {
			return null;
		}
		
		char[] resultBArray = new char[_s.Length];
		
		int charRow = 0;
		int charCol = _col - 1;
		for(int i = 0 ; i < _s.Length ; i++) {
			int arIdx = charCol * _row + charRow;
			
			char cToggle = _s.ToCharArray()[i];
			
			// The result array is sized by the string length, so indices past it are skipped.
			if(arIdx < _s.Length) resultBArray[arIdx] = cToggle;
			
			charRow++;
			
			if(charRow >= _row) {
				charRow = 0;
				charCol--;
				
				if(charCol < 0) {
					charCol = 0;
				}
			}
		}
		
		
		
		return resultBArray;
	}
	
	// MapData에서 특수 타일 list를 String에서 data로 parsing.
	public static List<StCoordData> CoordDataListFromString(string _s) {
		List<StCoordData> coordDataList = new List<StCoordData>();
		
		if(_s.Equals("-")) {
			return coordDataList;
		}
		
		string[] sArr = _s.Split(';');
		
		foreach(string s in sArr) {
			string[] sArr2 = s.Split(',');
			
			int row = -1;
			int col = -1;
			
			int id = 0;
			try {
				id = int.Parse(sArr2[2]);
			} catch(Exception) {
				id = 0;
			}
			
			// One bad or negative row or column empties the whole result, so callers get every
			// entry or none. An empty entry, such as one after a trailing ';', counts as bad.
			if(int.TryParse(sArr2[0], out row) == false || row < 0) {
				coordDataList.Clear();
				return coordDataList;
			}
			
			if(int.TryParse(sArr2[1], out col) == false || col < 0) {
				coordDataList.Clear();
				return coordDataList;
			}
			
			StCoordData coordData = new StCoordData();
			coordData.row = row;
			coordData.col = col;
			coordData.id = id;
			
			coordDataList.Add(coordData);
		}
		
		return coordDataList;
	}
	
	/// <summary>
	/// Items that aren't integers are skipped; numbers are cast to T even when the enum defines no
	/// member with that value.
	/// </summary>
	public static List<T> EnumListFromString<T>(string _data) {
		List<T> resultList = new List<T>();
		
		string[] sArr = _data.Split(',');
		
		foreach(string s in sArr) {
			int sInt = 0;
			if(int.TryParse(s, out sInt) == true) {
				T parsedValue = (T)Enum.ToObject(typeof(T), sInt);
				
				resultList.Add(parsedValue);
			}
		}
		
		return resultList;
	}
	
	/*==========================================================================================

	C O O R D I N A T E   F U N C T I O N

	==========================================================================================*/
	// 현재 포지션을 rowNcol단위로 반환
	public static Vector2 RowNCol(Vector3 _pos) {
		// Offsets are taken from the tile area position and truncated toward zero: an offset of
		// (130, 70) with 64-unit tiles gives (2, 1).
		Vector3 resultPos = _pos - GameManager.Instance.getTileAreaPosition();
		
		Vector3 tileSize = GameManager.Instance.GetTileSize();
		
		float x = resultPos.x / tileSize.x;
		float y = resultPos.y / tileSize.y;
		
		int xInt = (int)(resultPos.x / tileSize.x);
		int yInt = (int)(resultPos.y / tileSize.y);
		
		return new Vector2(xInt, yInt);
	}
	
	// 현재 마우스 위치에 있는 Tile을 가져온다.
	public static Tile GetTileOnRayCastHit() {
		RaycastHit hit;
		// A 3D physics ray from the mouse position; returns null when nothing is hit or the hit
		// collider has no Tile.
		Ray ray = MainCamera.ScreenPointToRay(Input.mousePosition);
		
		if(Physics.Raycast(ray, out hit)) {
			Debug.Log(hit.collider.name);
			return hit.collider.GetComponent<Tile>();
		}
		
		return null;
	}
	
	// Row Col 단위로 특정 Position을 가져온다.
	public static Vector3 PositionWithRowNCol(int _row, int _col) {
		// Starts from the tile start position, which is a different origin from the area position
		// RowNCol subtracts, so the two functions need not invert each other.
		Vector3 rowNColPosition = GameManager.Instance.GetTileStartPosition();
		Vector3 tileSize = GameManager.Instance.GetTileSize();
		
		rowNColPosition.x += (_row * tileSize.x);
		rowNColPosition.y += (_col * tileSize.y);
		rowNColPosition.z = 0;
		
		return rowNColPosition;
	}
	
	// Row Col 단위로 특정 Position을 가져온다.
	public static Vector3 PositionWithRowNCol(Vector2 _rowNCol) {
		Vector3 rowNColPosition = GameManager.Instance.GetTileStartPosition();
		Vector3 tileSize = GameManager.Instance.GetTileSize();
		
		Debug.Log("tileStartPosition : " + rowNColPosition + " , tileSize : " + tileSize);
		rowNColPosition.x += (_rowNCol.x * tileSize.x);
		rowNColPosition.y += (_rowNCol.y * tileSize.y);
		rowNColPosition.z = 0;
		
		return rowNColPosition;
	}

	// 맵 사이즈를 구해서 그 범위 내로 랜덤 포지션을 벡터값으로 받아낸다
	public static Vector2 RandomRowNCol(int _row, int _col) {
		if(_row <= 0 || _col <= 0) {
			return Vector2.zero;
		}
		
		// The integer Range excludes its upper bound, so results lie in 0.._row-1 and 0.._col-1.
		int randomRow = UnityEngine.Random.Range(0, _row);
		int randomCol = UnityEngine.Random.Range(0, _col);

		return new Vector2(randomRow, randomCol);
	}
	
	// Random한 Position을 가져온다.
	public static Vector3 RandomPosition(int _row, int _col) {
		Vector2 randomRowCol = RandomRowNCol(_row, _col);
		
		return PositionWithRowNCol(randomRowCol);
	}
	
	// 해당 타일이 존재하는지 확인해본다.
	public static bool IsTileExist(int _row, int _col) {
		return IsTileExist(_row, _col, false);
	}
	
	// 해당 타일이 존재하는지 확인해본다.
	public static bool IsTileExist(int _row, int _col, bool _isAllTile) {
		MapData mData = GameManager.mapData;
		if(mData == null) {
			CGLog.Error("MAPDATA DOESN'T EXIST");
			return false;
		}
		
		List<ETileType> tileDataList = mData.getTileDataList();
		
		// Tiles are stored column by column: with 9 rows, (2, 3) sits at index 29.
		int arrayIdx = (_col * GameManager.mapData.getRow() + _row);
		
		if(_row >= mData.getRow() || _row < 0) return false;
		if(_col >= mData.getCol() || _col < 0) return false;
		
		// In all-tile mode, any negative type except EmptyOnStart counts as absent. Otherwise a
		// tile exists only if its type value is 0, EmptyOnStart, 2 through 7, or 15 through 23.
		if(_isAllTile == true) {
			if((int)tileDataList[arrayIdx] < 0 && tileDataList[arrayIdx] != ETileType.EmptyOnStart) {
				return false;
			}
		} else {
			if((int)tileDataList[arrayIdx] != 0 && tileDataList[arrayIdx] != ETileType.EmptyOnStart && ((int)tileDataList[arrayIdx] < 2 || (int)tileDataList[arrayIdx] > 7) && ((int)tileDataList[arrayIdx] < 15 || (int)tileDataList[arrayIdx] > 23)) {
				return false;
			}
		}
		
		return true;
	}
	
	public static bool IsTileExist(Vector3 _pos) {
		Vector3 rowNCol = RowNCol(_pos);
		
		return IsTileExist((int)rowNCol.x, (int)rowNCol.y);
	}
	
	/*==========================================================================================

	S A V E I N G   D A T A

	==========================================================================================*/
	// Dictionary Path에 해당한 경로가 가진 Dic 데이터를 반환
	public static Dictionary<TKey, TValue> loadDictionary<TKey, TValue>(string _path) {
		Dictionary<TKey, TValue> dic = new Dictionary<TKey, TValue>();
		string s = loadString(_path);
		if(s == null) {
			CGLog.Normal("LOADING DIC / CANNOT LOAD FROM " + _path);
			return dic;
		}
		string[] sArr = s.Split(itemDivider);
		
		foreach(string objS in sArr) {
			string[] objArr = objS.Split(objectDivider);
			// The short-circuit check skips the empty item left by the trailing '^' before
			// objArr[1] is read.
			if(string.IsNullOrEmpty(objArr[0]) || string.IsNullOrEmpty(objArr[1])) continue;
			
			TKey tkParsed = parseValue<TKey>(objArr[0]);
			TValue tvParsed = parseValue<TValue>(objArr[1]);
			
			dic.Add(tkParsed, tvParsed);
		}
		
		return dic;
	}
	
	// Dictionary Path에 해당한 경로에 Dic을 Parameter로 받아서 저장
	public static bool saveDictionary<TKey, TValue>(string _path, Dictionary<TKey, TValue> _dic) {
		string saveData = string.Empty;
		
		foreach(TKey key in _dic.Keys) {
			TValue value = _dic[key];
			// Each pair ends with '^', including the last, which loadDictionary relies on to skip
			// the empty trailing item.
			saveData += 
				key.ToString() + objectDivider.ToString() + value.ToString() + itemDivider.ToString();
		}
		
		return saveString(_path, saveData);
	}

	// path에서 List을 가져온다
	public static List<T> loadList<T>(string _path) {
		List<T> resultList = new List<T>();
		string s = loadString(_path);
		
		if(s == null) {
			return resultList;
		}
		
		string[] parsedStrings = s.Split(objectDivider);
		foreach(string pS in parsedStrings) {
			// Empty items, such as the one after the trailing ',' that saveList writes, are
			// skipped, and items that fail to parse are logged and dropped.
			if(string.IsNullOrEmpty(pS)) continue;
			
			T parsedValue = default(T);
			
			try {
				parsedValue = parseValue<T>(pS);
				resultList.Add(parsedValue);
			} catch(Exception e) {
				CGLog.Warning(e + ": NO " + pS + " IS THERE");
			}
		}
		
		return resultList;
	}

	// path에 List을 저장
	public static bool saveList<T>(string _path, List<T> _list) {
		string saveData = string.Empty;
		
		foreach(T item in _list) {
			saveData += item.ToString() + objectDivider.ToString();
		}
		
		return saveString(_path, saveData);
	}

	// path에서 string을 가져옴
	private static string loadString(string _path) {
		// NGUITools.Load supplies the stored bytes; a null result means nothing is stored under
		// this path.
		byte[] s = NGUITools.Load(_path);
		
		if (_path == null || s == null) return null;

		return Encoding.UTF8.GetString(s);
	}

	// path에 string저장
	private static bool saveString(string _path, string _value) {
		if (_path == null) {
			return false;		
		}
		byte[] sArr = null;

		if (_value != null) {
			// A null value reaches NGUITools.Save as null bytes, which is how resetSavedData
			// clears a path.
			sArr = Encoding.UTF8.GetBytes(_value);
		}

		return NGUITools.Save(_path, sArr);
	}
	
	// path에 해당하는 경로에 저장된 데이터가 있는지 확인
	public static bool isValueStored(string _path) {
		string data = loadString(_path);
		
		if(data == null) {
			return false;
		}
		
		return true;
	}
	
	// string파일을 가져와 파싱한 변수 반환
	public static T loadValue<T>(string _path) {
		string s = loadString(_path);
		
		if(s == null) {
			return default(T);
		}
		
		// A parse failure here throws to the caller; only loadList catches it.
		return parseValue<T>(s);
	}
	// 변수를 .tostring으로 변환해서 저장
	public static bool saveValue<T>(string _path, T _value) {
		string s = _value.ToString();
		return saveString(_path, s);
	}
	
	private static T parseValue<T>(string _s) {
		System.Type t = typeof(T);
		
		// Empty text gives default(T). Enums parse from member names, which is what ToString
		// saved; all other types go through Convert.ChangeType and throw on text that doesn't fit.
		if(string.IsNullOrEmpty(_s)) return default(T);
		
		if(t.IsEnum) {
			return (T)(Enum.Parse(t, _s));
		} else {
			return (T)System.Convert.ChangeType(_s, typeof(T));
		}
	}

	// path에 저장된 데이터 command를 제거
	public static bool resetSavedData(string _path) {
		return saveString(_path, null);
	}
	
	public static EScoreAddType scoreTypeWithTileType(ETileType _type) {
		// Only the three bomb types change the score type; every other tile scores as Match3.
		EScoreAddType result = EScoreAddType.Match3;
		
		switch(_type) {
		case ETileType.Bomb_M4:
			result = EScoreAddType.Match4;
			break;
		case ETileType.Bomb_M5:
			result = EScoreAddType.Match5;
			break;
		case ETileType.Bomb_M6:
			result = EScoreAddType.Match6;
			break;
		}
		
		return result;
	}

	// 시간에 맞춰서 스트링을 불러옴
	public static string SecondString(int _second) {
		// Minutes are not padded, seconds are: 125 gives "2:05" and 3600 gives "60:00".
		int min = _second / 60;
		int sec = _second % 60;
		
		string result = min.ToString() + ":";
		if(sec < 10) {
			result += "0";
		}
		result += sec.ToString();
		
		return result;
	}
	public static ETileType FindCombineType(Tile _target, Tile _aiming) {
		// Passing the same tile as both arguments returns Normal before either type is read.
		if(_target == _aiming) {
			return ETileType.Normal;
		}
		ETileType combine = ETileType.Normal;
		
		ETileType aimingType = _aiming.getTileType();
		ETileType targetType = _target.getTileType();
		
		if((int)aimingType > 8 && (int)aimingType < 7) {
			combine = aimingType;
		}
		
		return combine;
	}
	
	public static EItemType FindItemType(int _index, EItemKindType _kindType) {
		int combine = -1;
		switch(_kindType) {
		// Booster
		case EItemKindType.Booster:
			// Booster items map to _index itself and in-game items to 100 + _index, so index 2 of
			// the in-game kind gives 102. An unlisted kind gives -1.
			combine = -1 + _index + 1;
		break;
		// InGame
		case EItemKindType.InGame:
			combine = 99 + _index + 1;
		break;
		// AfterGame
		case EItemKindType.AfterGame:
			combine = (int)EItemType.IncreaseMoney;
		break;
		}
		
		return (EItemType) combine;
	}
	
	public static Color bgColor(EGameSuccessType _type) {
		// Components are set on a 0–255 scale and divided by 255 at the end; alpha starts at 255
		// so it ends at 1. Unlisted types stay black.
		Color color = new Color(0, 0, 0, 255);
		
		switch(_type) {
		case EGameSuccessType.GatherMarble:
			color.r = 21;
			color.g = 206;
			color.b = 0;
			break;
		case EGameSuccessType.OverScore:
			color.r = 203;
			color.g = 22;
			color.b = 255;
			break;
		case EGameSuccessType.KillEveryMonster:
			color.r = 0;
			color.g = 159;
			color.b = 232;
			break;
		case EGameSuccessType.ShootDwarf:
			color.r = 244;
			color.g = 160;
			color.b = 0;
			break;
		}
		color /= 255;
		return color;
	}
	
	public static Color blockColor(ETileColor _color) {
		Color color = Color.black;
		
		switch((int)_color) {
		case (int)ETileColor.Red:
			color.r = 255;
			color.g = 0;
			color.b = 0;
			break;
		case (int)ETileColor.Green:
			color.r = 0;
			color.g = 246;
			color.b = 0;
			break;
		case (int)ETileColor.Blue:
			color.r = 0;
			color.g = 185;
			color.b = 255;
			break;
		case (int)ETileColor.Yellow:
			color.r = 255;
			color.g = 216;
			color.b = 0;
			break;
		case (int)ETileColor.Orange:
			color.r = 255;
			color.g = 129;
			color.b = 0;
			break;
		case (int)ETileColor.Purple:
			color.r = 222;
			color.g = 61;
			color.b = 255;
			break;
		case (int)ETileColor.Shadow:
			color.r = 230;
			color.g = 230;
			color.b = 230;
			break;
		default:
			color.r = 125;
			color.g = 125;
			color.b = 125;
			break;
		}
		
		// Alpha is reset after the division, since Color.black's alpha of 1 would otherwise become
		// 1/255.
		color /= 255.0f;
		color.a = 1;
		
		return color;
	}
	#region setting mode history string
	/// <summary>
	/// Picks the mission text for the given success type, leaving "ERROR" for unlisted types. A map
	/// with a boss appends the boss suffix on success and replaces the text on failure. Every '/'
	/// becomes a line break at the end.
	/// </summary>
	public static string modeString(MapData _mData, EGameSuccessType _otherSuccessType, bool _isSucceeded, bool _gamePlayed) {
		
		EGameSuccessType successMission = _otherSuccessType;
		string modeString = "ERROR";
		switch(successMission) {
		case EGameSuccessType.OverScore:
			// After play, the target shown is the score needed for the star count just earned;
			// before play, the one-star target is shown.
			int starNumber = _gamePlayed ? _mData.starCount(GameManager.Instance.getScore()) : 1;
			int score = _mData.getScoreLimit( starNumber );
			
			if(_isSucceeded == false) {
				modeString = Localization.Get("failed_score");
			} else {
				modeString = Localization.Get("target_score").Replace("##", score.ToString());
			}
			break;
		case EGameSuccessType.KillEveryMonster:
			if(_isSucceeded == true) {
				modeString = Localization.Get("target_shadow");
			} else {
				modeString = lineChangeConvertedString(Localization.Get("failed_shadow"));
			}
			break;
		case EGameSuccessType.GatherMarble:
			if(_isSucceeded == true) {
				modeString = "Coming Soon!";
			} else {
				modeString = "Coming Soon!";
			}
			break;
		case EGameSuccessType.ShootDwarf:
			if(_isSucceeded == true) {
				modeString = Localization.Get("target_dwarf");
			} else {
				modeString = Localization.Get("failed_dwarf");
			}
			break;
		case EGameSuccessType.AchieveMission:
			if(_isSucceeded == true) {
				modeString = Localization.Get("target_mission");
			} else {
				modeString = Localization.Get("failed_mission");
			}
			break;
		case EGameSuccessType.BreakMirror:
			if(_isSucceeded == true) {
				modeString = "Break mirrors";
			} else {
				modeString = "Mirrors left";
			}
			break;
		}
		if(_mData.bossID >= 0) {
			if(_isSucceeded == true) {
				modeString = modeString + "\n" + Localization.Get("target_boss_suffix");
			} else {
				modeString = Localization.Get("failed_boss");
			}
		}
		modeString = lineChangeConvertedString(modeString);
		return modeString;
	}
	
	public static string modeString(MapData _mData, bool _isSucceeded, bool _gamePlayed) {
		
		return modeString(_mData, _mData.firstSuccessType, _isSucceeded, _gamePlayed);
	}
	#endregion
	#region MapIDForLogFunc
	public static int mapIDForLog(bool _isOnMapScene) {
		if(!_isOnMapScene) {
			// Log IDs are 1-based. In a game they come from the current map's index, on the map
			// scene from the furthest map reached.
			return GameManager.mapData.getIndex() + 1;
		}else{
			return GameDataManager.Instance.maxReachedIndex + 1;
		}
	}
	
	public static int mapIDForLog(EItemType _type) {
		// Item types 100 through 106, the in-game range of FindItemType, are logged as in-game;
		// any other item is logged as used on the map scene.
		bool isOnMapScene = !((int)_type > 99 && (int)_type < 107);
		return mapIDForLog(isOnMapScene);
	}
	#endregion
	
	#region setting gravity
	/// <summary>
	/// Returns a unit step on one axis. Down, and any direction not listed, gives (0, -1).
	/// </summary>
	public static void setGravityValue(EGravityDirection _dir, out int _xValue, out int _yValue) {
		int gravityX = 0, gravityY = 0;
		switch(_dir) {
		case EGravityDirection.Up:
			gravityY = +1;
			break;
		case EGravityDirection.Left:
			gravityX = -1;
			break;
		case EGravityDirection.Right:
			gravityX = +1;
			break;
		default:
			gravityY = -1;
			break;
		}
		_xValue = gravityX; _yValue = gravityY;
	}
	#endregion
	
	public static string lineChangeConvertedString(string _origin) {
		// Every '/' in localized text becomes a line break.
		return _origin.Replace("/", "\n");
	}

	public static bool isTablet {
		get {
			// Devices with a diagonal of 6.8 inches or more count as tablets.
			return DisplayMetricsAndroid.Inches >= 6.8f;
		}
	}

	/// <summary>
	/// The two store properties below are always opposite values of this one flag.
	/// </summary>
	private static bool AndroidPlatformIsGooglePlay = true;
	public static bool ANDROID_GOOGLE_PLAY {
		get {
			return AndroidPlatformIsGooglePlay;
		}
	}
	public static bool ANDROID_AMAZON {
		get {
			return !AndroidPlatformIsGooglePlay;
		}
	}
}
