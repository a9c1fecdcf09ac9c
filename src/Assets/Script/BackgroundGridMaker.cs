/*
 * Builds the tiled background behind the game board and runs its end-of-game effects. On Start,
 * makeGrid walks every map cell plus a one-cell border. Each cell holding a tile gets a plain
 * background sprite, and findEdgeSrcEx chooses, from its eight neighbours, an edge sprite, a flip
 * and an optional extra corner sprite for each empty cell. Every sprite is stored in allSpriteDic
 * under a "row,col/direction" key; setIsAimed and resetAimed use it to change alpha, and
 * gameSucceeded parses it back into coordinates. gameSucceeded spawns looping effects on empty
 * cells and keeps them in successEffectObjList until gameEnd tweens them off screen and destroys
 * them.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class BackgroundGridMaker : MonoBehaviour {
	static BackgroundGridMaker __instance;
	/// <summary>
	/// Resolves the scene's instance with FindObjectOfType on first access and caches it; while no
	/// such component exists the result is null and each access searches again.
	/// </summary>
	public static BackgroundGridMaker Instance {
		get {
			if (__instance == null) {
				__instance = FindObjectOfType<BackgroundGridMaker>();
			}
			return __instance;
		}
	}

	/// <summary>
	/// Map dimensions read in makeGrid; findEdgeSrcEx uses them to ignore neighbours outside
	/// 0..maxRow-1 and 0..maxCol-1, so they must be set before any edge lookup.
	/// </summary>
	private int maxRow;
	private int maxCol;
	private Vector3 tileSize;
	/// <summary>
	/// Copied from tileSize in makeGrid and used by makeSprite for each sprite's width and height.
	/// </summary>
	private Vector3 spriteSize;
	/// <summary>
	/// Atlas taken from AtlasLoader in makeGrid; every sprite name chosen below is looked up in it.
	/// </summary>
	private UIAtlas atlas;
	/// <summary>
	/// One entry per created sprite. A cell's main sprite is keyed with NoDir and its extra corner
	/// sprite with BottomLeft, so both fit without a duplicate key.
	/// </summary>
	private Dictionary<string, UISprite> allSpriteDic;	// driection appended key
	private List<UISprite> blinkSprites;
	private GameSceneEffectManager effectMgr;
	/// <summary>
	/// Ending effects spawned by gameSucceeded, held until gameEnd moves them away and clears the
	/// list.
	/// </summary>
	private List<GameObject> successEffectObjList;
	/// <summary>
	/// Parent object that makeSprite attaches every background sprite to.
	/// </summary>
	public GameObject tileBoard;

	/// <summary>
	/// Builds the dictionary key; for example row -1, column 3 and NoDir give "-1,3/NoDir".
	/// findValueInKey must stay in step with this format.
	/// </summary>
	private string key(int _row, int _col, EEdgeDirection _dir) {
		return _row.ToString () + "," + _col.ToString () + "/" + _dir.ToString ();
	}

	/// <summary>
	/// Reverses key: splits at '/' for the direction name, then splits the left part at ',' for row
	/// and column. The minus sign of border cells survives, so "-1,3/NoDir" yields -1, 3 and NoDir.
	/// </summary>
	private void findValueInKey(string _key, out int _row, out int _col, out EEdgeDirection _dir) {
		string[] dirSplitted = _key.Split ('/');
		string[] sizePair = dirSplitted [0].Split (',');

		_dir = (EEdgeDirection)Enum.Parse (typeof(EEdgeDirection), dirSplitted [1]);
		_row = int.Parse (sizePair [0]);
		_col = int.Parse (sizePair [1]);
	}

	/// <summary>
	/// Creates the collections here so they exist before Start calls makeGrid, and caches the
	/// effect manager that gameSucceeded uses.
	/// </summary>
	void Awake() {
		allSpriteDic = new Dictionary<string, UISprite>();
		blinkSprites = new List<UISprite> ();

		effectMgr = GameSceneEffectManager.Instance;
		successEffectObjList = new List<GameObject>();
	}

	void Start() {
		makeGrid ();
	}

	/// <summary>
	/// Rebuilds the whole background. Sprites from an earlier run are destroyed and the dictionary
	/// emptied first, otherwise makeSprite's Dictionary.Add would throw on the repeated keys.
	/// </summary>
	private void makeGrid() {
		// clear all alternatives
		foreach (UISprite alter in allSpriteDic.Values) {
			GameObject.Destroy (alter.gameObject);
		}
		allSpriteDic.Clear ();

		// Map size has to be read before the loop because findEdgeSrcEx bounds its neighbour
		// checks with these values.
		maxRow = GameManager.mapData.getRow ();
		maxCol = GameManager.mapData.getCol ();

		tileSize = GameManager.Instance.GetTileSize ();
		spriteSize = tileSize;
		atlas = AtlasLoader.Loader.atlas;
	
		// background create
		for (int colIter = -1; colIter < maxCol + 1; colIter++) {
			for (int rowIter = -1; rowIter < maxRow + 1; rowIter++) {
				// A cell holding a tile gets the plain background, and continue skips the edge
				// lookup for it.
				if (Utility.IsTileExist(rowIter, colIter, true)) {
					makeSprite(rowIter, colIter, "grid_bg", EEdgeDirection.NoDir, 0);
					continue;
				}

				// set a sprite outside of existing tile
				UIBasicSprite.Flip flip = UIBasicSprite.Flip.Nothing;
				UIBasicSprite.Flip cornerFlip = UIBasicSprite.Flip.Nothing;
				bool addCornerSprite = false;
				string cornerSprite = string.Empty;
				// For an empty cell the lookup returns the main edge sprite name and flip, plus a
				// corner name and flip when a second piece is needed; an empty name means no tile
				// touches the cell, so nothing is drawn.
				string sideSpriteName = findEdgeSrcEx (rowIter, colIter, out cornerSprite, out flip, out cornerFlip, out addCornerSprite);
				if (string.IsNullOrEmpty(sideSpriteName) == false) {
					UISprite side = makeSprite(rowIter, colIter, sideSpriteName, EEdgeDirection.NoDir, 0);
					side.flip = flip;
				}
				if (addCornerSprite) {
					// The BottomLeft key keeps this corner sprite apart from the cell's NoDir
					// sprite in allSpriteDic; setIsAimed only ever looks up the NoDir one.
					UISprite corner = makeSprite(rowIter, colIter, cornerSprite, EEdgeDirection.BottomLeft, 0);
					corner.flip = cornerFlip;
				}
			}
		}
	}

	/// <summary>
	/// Numbered as a 3x3 block read from the bottom: index = (column offset + 1) * 3 + (row offset
	/// + 1), so column offset -1 is the Bottom row and row offset -1 the Left column. Even indices
	/// other than 4 are diagonals, odd ones are the four sides, and 4 (NoDir) is the cell itself.
	/// </summary>
	private enum EEdgeDirection {
		BottomLeft = 0, 	Bottom,		        BottomRight, 
		Left = 3,			NoDir = 4,			Right = 5, 
		TopLeft = 6, 		Top, 				TopRight
	}

	/// <summary>
	/// Chooses sprites for an empty cell in two stages. First the side neighbours set the shape:
	/// four give the inner background, three a u shape, two an L corner or a strip, one a straight
	/// edge, each turned by a flip. A shape needing no diagonal piece is returned at once.
	/// Otherwise the diagonals decide either an extra corner piece, returned through _cornerSprite
	/// and _cornerFlip with _addCornerSprite set, or, when there are no side neighbours at all, the
	/// main sprite itself.
	/// </summary>
	private string findEdgeSrcEx(int _row, int _col, out string _cornerSprite, out UIBasicSprite.Flip _flip, out UIBasicSprite.Flip _cornerFlip, out bool _addCornerSprite)
	{
		// 주변 8방향으로 탐색
		_cornerSprite = string.Empty;
		List<EEdgeDirection> outerSquareDirList = new List<EEdgeDirection> ();
		List<EEdgeDirection> outerDiagonalDirList = new List<EEdgeDirection> ();
		for (int colIter = -1; colIter <= 1; colIter ++)
		{
			for (int rowIter = -1; rowIter <= 1; rowIter ++)
			{
				if (colIter == 0 && rowIter == 0)
					continue;

				int checkRow = _row + rowIter;
				int checkCol = _col + colIter;
				// Neighbours outside the map proper are skipped, so border cells at -1 or at
				// maxRow/maxCol count only the in-map tiles next to them.
				if (checkRow < 0 || checkCol < 0 || checkRow >= maxRow || checkCol >= maxCol)
					continue;

				if (Utility.IsTileExist(checkRow, checkCol, true) == false)
					continue;

				// Example: a tile at (_row+1, _col-1) gives rowIter 1 and colIter -1, so index
				// 0*3+2 = 2 = BottomRight, which is even and goes into the diagonal list.
				int dirIndex = (colIter + 1) * 3 + (rowIter + 1);
				EEdgeDirection dir = (EEdgeDirection)dirIndex;

				if (dirIndex % 2 == 0)
					outerDiagonalDirList.Add(dir);
				else
					outerSquareDirList.Add(dir);
			}
		}

		_cornerFlip = UIBasicSprite.Flip.Nothing;
		_addCornerSprite = false;

		EEdgeDirection cornerDir = EEdgeDirection.NoDir;
		EEdgeDirection subCornerDir = EEdgeDirection.NoDir;
		string sprName = string.Empty;
		UIBasicSprite.Flip localFlip = UIBasicSprite.Flip.Nothing;

		// The number of side neighbours selects the base shape; with none, nothing is set here and
		// the diagonal stage decides alone.
		int count = outerSquareDirList.Count;
		if( count == 4 )		// innner background - all outer-square
			sprName = "grid_innerbg";
		else if( count == 3 )
		{
			// 'u' shape
			if( outerSquareDirList.Contains(EEdgeDirection.Bottom) == false )
			{
				// With three side neighbours the missing one picks the sprite: no Bottom flips
				// grid_u vertically, no Left uses grid_u_2 as is, no Right mirrors grid_u_2, and
				// the remaining case, no Top, is grid_u unflipped.
				localFlip = UIBasicSprite.Flip.Vertically;
				sprName = "grid_u";
			}
			else if( outerSquareDirList.Contains(EEdgeDirection.Left) == false )
			{
				sprName = "grid_u_2";
			}
			else if( outerSquareDirList.Contains(EEdgeDirection.Right) == false )
			{
				localFlip = UIBasicSprite.Flip.Horizontally;
				sprName = "grid_u_2";
			}
			else
				sprName = "grid_u";
		}
		else if( count == 2 )
		{
			// Two adjacent sides make an L corner, and a tile on the diagonal opposite both of
			// them sets cornerDir so a small corner piece is added; two opposite sides give a
			// strip with no corner check.
			sprName = "grid_corner";
			if( outerSquareDirList.Contains(EEdgeDirection.Bottom)
				&& outerSquareDirList.Contains(EEdgeDirection.Left) )
			{
				// 'right-top' small edge
				if( outerDiagonalDirList.Contains(EEdgeDirection.TopRight) )
				{
					cornerDir = EEdgeDirection.TopRight;
				}
			}
			else if( outerSquareDirList.Contains(EEdgeDirection.Bottom)
				&& outerSquareDirList.Contains(EEdgeDirection.Right) )
			{
				// 'left-top' small edge
				if( outerDiagonalDirList.Contains(EEdgeDirection.TopLeft) )
				{
					cornerDir = EEdgeDirection.TopLeft;
				}
				localFlip = UIBasicSprite.Flip.Horizontally;
			}
			else if( outerSquareDirList.Contains(EEdgeDirection.Bottom)
				&& outerSquareDirList.Contains(EEdgeDirection.Top) )
			{
				sprName = "grid_side_horizontal";
			}
			else if( outerSquareDirList.Contains(EEdgeDirection.Left)
				&& outerSquareDirList.Contains(EEdgeDirection.Right) )
			{
				sprName = "grid_side_vertical";
			}
			else if( outerSquareDirList.Contains(EEdgeDirection.Left)
				&& outerSquareDirList.Contains(EEdgeDirection.Top) )
			{
				// 'right-bottom' small edge
				if( outerDiagonalDirList.Contains(EEdgeDirection.BottomRight) )
				{
					cornerDir = EEdgeDirection.BottomRight;
				}
				localFlip = UIBasicSprite.Flip.Vertically;
			}
			else if( outerSquareDirList.Contains(EEdgeDirection.Right)
				&& outerSquareDirList.Contains(EEdgeDirection.Top) )
			{
				// 'left-bottom' small edge
				if( outerDiagonalDirList.Contains(EEdgeDirection.BottomLeft) )
				{
					cornerDir = EEdgeDirection.BottomLeft;
				}
				localFlip = UIBasicSprite.Flip.Both;
			}
		}
		else if( count == 1 )
		{
			// 한 면만..
			if( outerSquareDirList.Contains(EEdgeDirection.Bottom) )
			{
				// One side neighbour gives a straight edge, and the two diagonals on the far side
				// are then checked. If one holds a tile it becomes cornerDir, and if both do the
				// second becomes subCornerDir so a combined two-corner piece is picked later;
				// Bottom with TopLeft and TopRight gives cornerDir TopLeft and subCornerDir
				// TopRight.
				sprName = "grid_horizontal";

				if( outerDiagonalDirList.Contains(EEdgeDirection.TopLeft) )
				{
					cornerDir = EEdgeDirection.TopLeft;

					if( outerDiagonalDirList.Contains(EEdgeDirection.TopRight) )
					{
						subCornerDir = EEdgeDirection.TopRight;
					}
				}
				else if( outerDiagonalDirList.Contains(EEdgeDirection.TopRight) )
				{
					cornerDir = EEdgeDirection.TopRight;
				}
			}
			else if( outerSquareDirList.Contains(EEdgeDirection.Left) )
			{
				sprName = "grid_vertical";

				if( outerDiagonalDirList.Contains(EEdgeDirection.BottomRight) )
				{
					cornerDir = EEdgeDirection.BottomRight;

					if( outerDiagonalDirList.Contains(EEdgeDirection.TopRight) )
					{
						subCornerDir = EEdgeDirection.TopRight;
					}
				}
				else if( outerDiagonalDirList.Contains(EEdgeDirection.TopRight) )
				{
					cornerDir = EEdgeDirection.TopRight;
				}
			}
			else if( outerSquareDirList.Contains(EEdgeDirection.Right) )
			{
				sprName = "grid_vertical";
				localFlip = UIBasicSprite.Flip.Horizontally;

				if( outerDiagonalDirList.Contains(EEdgeDirection.BottomLeft) )
				{
					cornerDir = EEdgeDirection.BottomLeft;
					
					if( outerDiagonalDirList.Contains(EEdgeDirection.TopLeft) )
					{
						subCornerDir = EEdgeDirection.TopLeft;
					}
				}
				else if( outerDiagonalDirList.Contains(EEdgeDirection.TopLeft) )
				{
					cornerDir = EEdgeDirection.TopLeft;
				}
			}
			else if( outerSquareDirList.Contains(EEdgeDirection.Top) )
			{
				sprName = "grid_horizontal";
				localFlip = UIBasicSprite.Flip.Vertically;

				if( outerDiagonalDirList.Contains(EEdgeDirection.BottomLeft) )
				{
					cornerDir = EEdgeDirection.BottomLeft;
					
					if( outerDiagonalDirList.Contains(EEdgeDirection.BottomRight) )
					{
						subCornerDir = EEdgeDirection.BottomRight;
					}
				}
				else if( outerDiagonalDirList.Contains(EEdgeDirection.BottomRight) )
				{
					cornerDir = EEdgeDirection.BottomRight;
				}
			}
		}

		// The side sprite's flip is fixed here; later stages overwrite _flip only when there is no
		// corner. A shape with side neighbours and no corner is finished.
		_flip = localFlip;
		if( count > 0 && cornerDir == EEdgeDirection.NoDir )
			return sprName;

		// Past this point either cornerDir is set, so at least one diagonal exists, or there are
		// no side neighbours. With no diagonals either, the empty name tells makeGrid to draw
		// nothing.
		count = outerDiagonalDirList.Count;
		if( count == 0 )
			sprName = string.Empty;
		else if( count == 1 || cornerDir != EEdgeDirection.NoDir )
		{
			// With a corner, only the block matching cornerDir runs; with no side neighbours and
			// one diagonal, only that diagonal's block runs. Each sets the flip for grid_edge, or
			// picks grid_edge_v or grid_edge_h when a sub-corner makes a pair, e.g. cornerDir
			// TopLeft with subCornerDir TopRight gives grid_edge_h flipped vertically.
			if( outerDiagonalDirList.Contains(EEdgeDirection.BottomLeft) )
			{
				if( cornerDir == EEdgeDirection.BottomLeft || cornerDir == EEdgeDirection.NoDir )
				{
					localFlip = UIBasicSprite.Flip.Nothing;
					
					if( subCornerDir == EEdgeDirection.NoDir )
					{
						_cornerSprite = "grid_edge";
					}
					else
					{
						if( subCornerDir == EEdgeDirection.TopLeft )
							_cornerSprite = "grid_edge_v";
						else if( subCornerDir == EEdgeDirection.BottomRight )
							_cornerSprite = "grid_edge_h";
					}
				}
			}

			if( outerDiagonalDirList.Contains(EEdgeDirection.BottomRight) )
			{
				if( cornerDir == EEdgeDirection.BottomRight || cornerDir == EEdgeDirection.NoDir )
				{
					localFlip = UIBasicSprite.Flip.Horizontally;
					
					if( subCornerDir == EEdgeDirection.NoDir )
					{
						_cornerSprite = "grid_edge";
					}
					else
					{
						if( subCornerDir == EEdgeDirection.TopRight )
							_cornerSprite = "grid_edge_v";
					}
				}
			}

			if( outerDiagonalDirList.Contains(EEdgeDirection.TopLeft) )
			{
				if( cornerDir == EEdgeDirection.TopLeft || cornerDir == EEdgeDirection.NoDir )
				{
					localFlip = UIBasicSprite.Flip.Vertically;
					_cornerSprite = "grid_edge";
					if( subCornerDir == EEdgeDirection.TopRight )
						_cornerSprite = "grid_edge_h";
				}
			}

			if( outerDiagonalDirList.Contains(EEdgeDirection.TopRight) )
			{
				if( cornerDir == EEdgeDirection.TopRight || cornerDir == EEdgeDirection.NoDir )
				{
					localFlip = UIBasicSprite.Flip.Both;
					_cornerSprite = "grid_edge";
				}
			}

			// Without side neighbours the single diagonal becomes the main sprite; otherwise the
			// side sprite keeps its name and flip and this piece is reported as the extra corner
			// sprite.
			if( cornerDir == EEdgeDirection.NoDir )
			{
				sprName = "grid_edge";
			}
			else
			{
				_cornerFlip = localFlip;
				_addCornerSprite = true;
			}
		}
		else if( count == 4 )
		{
			// These remaining branches only run with no side neighbours and two or more diagonals.
			sprName = "grid_edge_4";
		}
		else if( count == 3 )
		{
			// Three diagonals: missing BottomLeft mirrors horizontally, missing TopLeft flips both
			// ways, missing TopRight flips vertically, and missing BottomRight leaves the sprite
			// unflipped.
			sprName = "grid_edge_3";
			if( outerDiagonalDirList.Contains(EEdgeDirection.BottomLeft) == false )
			{
				localFlip = UIBasicSprite.Flip.Horizontally;
			}
			else if( outerDiagonalDirList.Contains(EEdgeDirection.BottomRight) )
			{
				if( outerDiagonalDirList.Contains(EEdgeDirection.TopLeft) == false )
				{
					localFlip = UIBasicSprite.Flip.Both;
				}
				else if( outerDiagonalDirList.Contains(EEdgeDirection.TopRight) == false )
				{
					localFlip = UIBasicSprite.Flip.Vertically;
				}
			}
		}
		else if( count == 2 )
		{
			// Two diagonals on the same side use grid_edge_h or grid_edge_v, two across use
			// grid_edge_d; the flip turns each base pair (BottomLeft with BottomRight, with
			// TopLeft or with TopRight) to the pair actually found.
			if( outerDiagonalDirList.Contains(EEdgeDirection.BottomLeft)
				&& outerDiagonalDirList.Contains(EEdgeDirection.BottomRight) )
			{
				sprName = "grid_edge_h";
			}
			else if( outerDiagonalDirList.Contains(EEdgeDirection.BottomLeft)
				&& outerDiagonalDirList.Contains(EEdgeDirection.TopLeft) )
			{
				sprName = "grid_edge_v";
			}
			else if( outerDiagonalDirList.Contains(EEdgeDirection.BottomLeft)
				&& outerDiagonalDirList.Contains(EEdgeDirection.TopRight) )
			{
				sprName = "grid_edge_d";
			}
			else if( outerDiagonalDirList.Contains(EEdgeDirection.BottomRight)
				&& outerDiagonalDirList.Contains(EEdgeDirection.TopLeft) )
			{
				sprName = "grid_edge_d";
				localFlip = UIBasicSprite.Flip.Horizontally;
			}
			else if( outerDiagonalDirList.Contains(EEdgeDirection.BottomRight)
				&& outerDiagonalDirList.Contains(EEdgeDirection.TopRight) )
			{
				sprName = "grid_edge_v";
				localFlip = UIBasicSprite.Flip.Horizontally;
			}
			else if( outerDiagonalDirList.Contains(EEdgeDirection.TopLeft)
				&& outerDiagonalDirList.Contains(EEdgeDirection.TopRight) )
			{
				sprName = "grid_edge_h";
				localFlip = UIBasicSprite.Flip.Vertically;
			}
		}

		// When a corner piece was chosen, localFlip belongs to that corner and _flip keeps the
		// side sprite's value set earlier.
		if( cornerDir == EEdgeDirection.NoDir )
			_flip = localFlip;

		return sprName;
	}

	/// <summary>
	/// Runs the same neighbour scan and classification as findEdgeSrcEx, except that a single side
	/// neighbour never looks for corners and no corner sprite name or sub-corner pairing is
	/// returned; the diagonal stage only sets flips.
	/// </summary>
	private string findEdgeSrc(int _row, int _col, out UIBasicSprite.Flip _flip, out UIBasicSprite.Flip _cornerFlip, out bool _addCornerSprite)
	{
		// 주변 8방향으로 탐색
		List<EEdgeDirection> outerSquareDirList = new List<EEdgeDirection> ();
		List<EEdgeDirection> outerDiagonalDirList = new List<EEdgeDirection> ();
		for (int colIter = -1; colIter <= 1; colIter ++)
		{
			for (int rowIter = -1; rowIter <= 1; rowIter ++)
			{
				if (colIter == 0 && rowIter == 0)
					continue;
				
				int checkRow = _row + rowIter;
				int checkCol = _col + colIter;
				if (checkRow < 0 || checkCol < 0 || checkRow >= maxRow || checkCol >= maxCol)
					continue;
				
				if (Utility.IsTileExist(checkRow, checkCol, true) == false)
					continue;

				int dirIndex = (colIter + 1) * 3 + (rowIter + 1);
				EEdgeDirection dir = (EEdgeDirection)dirIndex;

				if (dirIndex % 2 == 0)
					outerDiagonalDirList.Add(dir);
				else
					outerSquareDirList.Add(dir);
			}
		}
		
		_cornerFlip = UIBasicSprite.Flip.Nothing;
		_addCornerSprite = false;
		
		EEdgeDirection cornerDir = EEdgeDirection.NoDir;
		string sprName = string.Empty;
		UIBasicSprite.Flip localFlip = UIBasicSprite.Flip.Nothing;
		
		int count = outerSquareDirList.Count;
		if( count == 4 )		// innner background - all outer-square
			sprName = "grid_innerbg";
		else if( count == 3 )
		{
			// 'u' shape
			if( outerSquareDirList.Contains(EEdgeDirection.Bottom) == false )
			{
				localFlip = UIBasicSprite.Flip.Vertically;
				sprName = "grid_u";
			}
			else if( outerSquareDirList.Contains(EEdgeDirection.Left) == false )
			{
				sprName = "grid_u_2";
			}
			else if( outerSquareDirList.Contains(EEdgeDirection.Right) == false )
			{
				localFlip = UIBasicSprite.Flip.Horizontally;
				sprName = "grid_u_2";
			}
			else
				sprName = "grid_u";
		}
		else if( count == 2 )
		{
			sprName = "grid_corner";
			if( outerSquareDirList.Contains(EEdgeDirection.Bottom)
			   && outerSquareDirList.Contains(EEdgeDirection.Left) )
			{
				// 'right-top' small edge
				if( outerDiagonalDirList.Contains(EEdgeDirection.TopRight) )
				{
					cornerDir = EEdgeDirection.TopRight;
				}
			}
			else if( outerSquareDirList.Contains(EEdgeDirection.Bottom)
			        && outerSquareDirList.Contains(EEdgeDirection.Right) )
			{
				// 'left-top' small edge
				if( outerDiagonalDirList.Contains(EEdgeDirection.TopLeft) )
				{
					cornerDir = EEdgeDirection.TopLeft;
				}
				localFlip = UIBasicSprite.Flip.Horizontally;
			}
			else if( outerSquareDirList.Contains(EEdgeDirection.Bottom)
			        && outerSquareDirList.Contains(EEdgeDirection.Top) )
			{
				sprName = "grid_side_horizontal";
			}
			else if( outerSquareDirList.Contains(EEdgeDirection.Left)
			        && outerSquareDirList.Contains(EEdgeDirection.Right) )
			{
				sprName = "grid_side_vertical";
			}
			else if( outerSquareDirList.Contains(EEdgeDirection.Left)
			        && outerSquareDirList.Contains(EEdgeDirection.Top) )
			{
				// 'right-bottom' small edge
				if( outerDiagonalDirList.Contains(EEdgeDirection.BottomRight) )
				{
					cornerDir = EEdgeDirection.BottomRight;
				}
				localFlip = UIBasicSprite.Flip.Vertically;
			}
			else if( outerSquareDirList.Contains(EEdgeDirection.Right)
			        && outerSquareDirList.Contains(EEdgeDirection.Top) )
			{
				// 'left-bottom' small edge
				if( outerDiagonalDirList.Contains(EEdgeDirection.BottomLeft) )
				{
					cornerDir = EEdgeDirection.BottomLeft;
				}
				localFlip = UIBasicSprite.Flip.Both;
			}
		}
		else if( count == 1 )
		{
			// 한 면만..
			if( outerSquareDirList.Contains(EEdgeDirection.Bottom) )
			{
				sprName = "grid_horizontal";
			}
			else if( outerSquareDirList.Contains(EEdgeDirection.Left) )
			{
				sprName = "grid_vertical";
			}
			else if( outerSquareDirList.Contains(EEdgeDirection.Right) )
			{
				sprName = "grid_vertical";
				localFlip = UIBasicSprite.Flip.Horizontally;
			}
			else if( outerSquareDirList.Contains(EEdgeDirection.Top) )
			{
				sprName = "grid_horizontal";
				localFlip = UIBasicSprite.Flip.Vertically;
			}
		}
		
		_flip = localFlip;
		if( count > 0 && cornerDir == EEdgeDirection.NoDir )
			return sprName;

		count = outerDiagonalDirList.Count;
		if( count == 0 )
			sprName = string.Empty;
		else if( count == 1 || cornerDir != EEdgeDirection.NoDir )
		{
			if( outerDiagonalDirList.Contains(EEdgeDirection.BottomLeft) )
			{
				if( cornerDir == EEdgeDirection.BottomLeft || cornerDir == EEdgeDirection.NoDir )
				{
					localFlip = UIBasicSprite.Flip.Nothing;
				}
			}
			
			if( outerDiagonalDirList.Contains(EEdgeDirection.BottomRight) )
			{
				if( cornerDir == EEdgeDirection.BottomRight || cornerDir == EEdgeDirection.NoDir )
				{
					localFlip = UIBasicSprite.Flip.Horizontally;
				}
			}
			
			if( outerDiagonalDirList.Contains(EEdgeDirection.TopLeft) )
			{
				if( cornerDir == EEdgeDirection.TopLeft || cornerDir == EEdgeDirection.NoDir )
				{
					localFlip = UIBasicSprite.Flip.Vertically;
				}
			}
			
			if( outerDiagonalDirList.Contains(EEdgeDirection.TopRight) )
			{
				if( cornerDir == EEdgeDirection.TopRight || cornerDir == EEdgeDirection.NoDir )
				{
					localFlip = UIBasicSprite.Flip.Both;
				}
			}
			
			if( cornerDir == EEdgeDirection.NoDir )
			{
				sprName = "grid_edge";
			}
			else
			{
				_cornerFlip = localFlip;
				_addCornerSprite = true;
			}
		}
		else if( count == 4 )
		{
			sprName = "grid_edge_4";
		}
		else if( count == 3 )
		{
			sprName = "grid_edge_3";
			if( outerDiagonalDirList.Contains(EEdgeDirection.BottomLeft) == false )
			{
				localFlip = UIBasicSprite.Flip.Horizontally;
			}
			else if( outerDiagonalDirList.Contains(EEdgeDirection.BottomRight) )
			{
				if( outerDiagonalDirList.Contains(EEdgeDirection.TopLeft) == false )
				{
					localFlip = UIBasicSprite.Flip.Both;
				}
				else if( outerDiagonalDirList.Contains(EEdgeDirection.TopRight) == false )
				{
					localFlip = UIBasicSprite.Flip.Vertically;
				}
			}
		}
		else if( count == 2 )
		{
			if( outerDiagonalDirList.Contains(EEdgeDirection.BottomLeft)
			   && outerDiagonalDirList.Contains(EEdgeDirection.BottomRight) )
			{
				sprName = "grid_edge_h";
			}
			else if( outerDiagonalDirList.Contains(EEdgeDirection.BottomLeft)
			        && outerDiagonalDirList.Contains(EEdgeDirection.TopLeft) )
			{
				sprName = "grid_edge_v";
			}
			else if( outerDiagonalDirList.Contains(EEdgeDirection.BottomLeft)
			        && outerDiagonalDirList.Contains(EEdgeDirection.TopRight) )
			{
				sprName = "grid_edge_d";
			}
			else if( outerDiagonalDirList.Contains(EEdgeDirection.BottomRight)
			        && outerDiagonalDirList.Contains(EEdgeDirection.TopLeft) )
			{
				sprName = "grid_edge_d";
				localFlip = UIBasicSprite.Flip.Horizontally;
			}
			else if( outerDiagonalDirList.Contains(EEdgeDirection.BottomRight)
			        && outerDiagonalDirList.Contains(EEdgeDirection.TopRight) )
			{
				sprName = "grid_edge_v";
				localFlip = UIBasicSprite.Flip.Horizontally;
			}
			else if( outerDiagonalDirList.Contains(EEdgeDirection.TopLeft)
			        && outerDiagonalDirList.Contains(EEdgeDirection.TopRight) )
			{
				sprName = "grid_edge_h";
				localFlip = UIBasicSprite.Flip.Vertically;
			}
		}

		if( cornerDir == EEdgeDirection.NoDir )
			_flip = localFlip;

		return sprName;
	}
	
	/// <summary>
	/// Adds one sliced sprite from the atlas under tileBoard at the cell's board position,
	/// registers it under (row, col, _dir) and returns it so the caller can set its flip.
	/// Dictionary.Add throws if the key already exists, so a cell can hold one sprite per direction
	/// key.
	/// </summary>
	private UISprite makeSprite(int _row, int _col, string _name, EEdgeDirection _dir, int _depth)
	{
		Vector3 pos = spriteSize;
		float maxAlpha = 1f;

		UISprite alter = NGUITools.AddSprite(tileBoard, atlas, _name);
		// One pixel larger than the tile in each axis, so neighbouring sprites overlap by a pixel;
		// a 64.5 wide tile truncates to 64 and becomes 65.
		alter.width = (int)pos.x + 1;
		alter.height = (int)pos.y + 1;
		alter.transform.localPosition = Utility.PositionWithRowNCol (_row, _col);
		alter.depth = _depth;
		alter.alpha = maxAlpha;
		alter.type = UIBasicSprite.Type.Sliced;
		alter.name = "GRID_" + _row.ToString() + "," + _col.ToString();
		allSpriteDic.Add(key(_row, _col, _dir), alter);
		
		return alter;
	}

	/// <summary>
	/// Dims a cell's main sprite to 0.4 alpha when _value is false and restores full alpha when
	/// true. The indexer throws KeyNotFoundException for a cell with no NoDir sprite, including
	/// empty cells where nothing was drawn.
	/// </summary>
	public void setIsAimed(int _row, int _col, Vector3 _origin, bool _value) {
		UISprite tmp = allSpriteDic [key (_row, _col, EEdgeDirection.NoDir)];
		if (tmp != null) {
			if (_value == true) {
				tmp.alpha = 1f;
			} else {
				tmp.alpha = 0.4f;
			}
		}
	}

	/// <summary>
	/// Restores full alpha on every sprite, corner pieces included.
	/// </summary>
	public void resetAimed() {
		foreach (UISprite sp in allSpriteDic.Values) {
				sp.alpha = 1f;
		}
	}
	
	/// <summary>
	/// Spawns a looping ending effect for each sprite on an empty cell, recovering the cell from
	/// its key; a cell with both a side and a corner sprite gets two effects. Each sits at the cell
	/// position shifted randomly by up to 15 in x and 18 in y, parented to the effect manager, and
	/// is kept for gameEnd.
	/// </summary>
	public void gameSucceeded() {
		foreach (string k in allSpriteDic.Keys)
		{
			int curRow = -5;
			int curCol = -5;
			EEdgeDirection dir = EEdgeDirection.NoDir;
			findValueInKey(k, out curRow, out curCol, out dir);
			if (curRow > -5 && curCol > -5)
			{
				if (Utility.IsTileExist(curRow, curCol, true) == false)
				{
					Vector3 effectPosition = Utility.PositionWithRowNCol(curRow, curCol);
					effectPosition.x += UnityEngine.Random.Range(-1f*15, 15);
					effectPosition.y += UnityEngine.Random.Range(-1f*18, 18);
					
					GameObject obj = effectMgr.makeEffectObj(effectMgr.objGameEnding, effectPosition, effectMgr.gameObject, false);
					SceneEffectManager.setObjectLoop(obj, true);
					successEffectObjList.Add(obj);
				}
			}
		}
	}
	
	/// <summary>
	/// Sends every stored ending effect outward over half a second and destroys it in the finish
	/// callback. Does nothing unless gameSucceeded stored effects first; the list is cleared, so a
	/// second call also does nothing.
	/// </summary>
	public void gameEnd() {
		if (successEffectObjList.Count <= 0)
			return;
		
		Vector2 wSize = Utility.WindowSize;
		// Target is the window size plus a 50-unit margin scaled with the window, so effects end
		// just past the screen edge.
		Vector2 offSize = new Vector2(50f, 50f) * Utility.WindowScaleFactor;
		Vector2 targetSize = wSize + offSize;
		
		foreach (GameObject obj in successEffectObjList) {
			Vector3 localPos = obj.transform.localPosition;
			
			// Each factor stretches the position from the centre until that axis reaches the
			// target. With target (1000, 600) and position (200, 100) the factors are 5 and 6, and
			// the larger, 6, gives (1200, 600). A zero coordinate gives factor 0, so the other
			// axis decides; if both are zero the effect goes to the target corner.
			float xFactor = localPos.x != 0f ? targetSize.x/Mathf.Abs(localPos.x) : 0f;
			float yFactor = localPos.y != 0f ? targetSize.y/Mathf.Abs(localPos.y) : 0f;
			
			if (xFactor > yFactor) {
				localPos *= xFactor;
			} else if (xFactor <= yFactor) {
				if (yFactor != 0f)
					localPos *= yFactor;
				else
					localPos = targetSize;
			}

			TweenPosition move = TweenPosition.Begin(obj, 0.5f, localPos);
			move.method = UITweener.Method.EaseIn;
			move.steeperCurves = true;
			// The finish callback is passed as a method name for eventReceiver; taking it from the
			// delegate keeps the string matching the method if it is renamed.
			move.callWhenFinished = new Action<TweenPosition>(bgMakerEndingEffectMoveEnded).Method.Name;
			move.eventReceiver = this.gameObject;
		}
		
		successEffectObjList.Clear ();
	}
	
	/// <summary>
	/// Destroys the effect object whose tween has finished.
	/// </summary>
	private void bgMakerEndingEffectMoveEnded(TweenPosition _move) {
		GameObject.Destroy (_move.gameObject);
	}
}
