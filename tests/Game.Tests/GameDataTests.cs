using System.Collections.Generic;
using System.Xml;
using Xunit;
using static GameStart;

[Collection("game")]
public class GameDataTests
{
	[Fact]
	public void GameDataManagerLoadsTheShippedTablesAndAnswersAStage()
	{
		Fresh();
		GameDataManager data = GameDataManager.Instance;
		Assert.Equal(18, data.mapDataCount());
		Assert.Equal(2, data.getAllWickedStageMapData().Count);

		// mapdata-table row 2: chapter 1 level 2, corners empty, 22 moves, 1000/2000/3000
		MapData m = data.getMapData(1, 2);
		Assert.Equal(1, m.getIndex());
		Assert.Equal(22, m.getMoveCountLimit());
		Assert.Equal(3000, m.getScoreLimit(3));
		Assert.Equal(2, m.starCount(2500));
		Assert.Equal(ETileType.Invalid, m.getTileDataList()[0]);
		Assert.Equal(ETileType.Normal, m.getTileDataList()[1]);
		Assert.Same(m, data.getNextMapData(0));
		Assert.Null(data.getMapData(9, 9));
		Assert.Equal(3, data.getItemData(EItemType.BGame_AddMoveCount).itemValue);
		Assert.Equal(3, data.getMapData(1, 7).dwarfPositionList.Count);
		// a CSV table with a blank line and a row shorter than the header
		Assert.Equal(new[] { "1" }, CSVReader.ReadCSV("a,b\r\n\r\n1\r\n")["a"]);
	}

	static MapData Parse(string fields)
	{
		XmlNodeList rows = Utility.GetXmlNodeListWithString("<Rows><Row><chapter>3</chapter><level>2</level>" + fields + "</Row></Rows>");
		return new MapData(rows[0], 7);
	}

	[Fact]
	public void MapDataParsesTheBoardBottomRowFirstAndCoordinateLists()
	{
		// 3 wide, 2 high; the text gives the top line first and lacks the last tile
		MapData m = Parse("<row>3</row><col>2</col><tile>1,2,3,4,5</tile><move>x</move><goal>2</goal>"
			+ "<dwarf>0,1;2,3,7</dwarf><portal>1,1;-1,2</portal><mirror>a,b</mirror><basket></basket>"
			+ "<mission>2,10;4,5,1</mission><item_before>0,6,-1</item_before>");
		Assert.Equal(new[] { (ETileType)4, (ETileType)5, ETileType.Normal, (ETileType)1, (ETileType)2, (ETileType)3 }, m.getTileDataList());
		Assert.Equal(0, m.getMoveCountLimit());
		Assert.Equal(EGameSuccessType.ShootDwarf, m.firstSuccessType);
		List<StCoordData> dwarfs = m.dwarfPositionList;
		Assert.Equal(2, dwarfs.Count);
		Assert.Equal((2, 3, 7), (dwarfs[1].row, dwarfs[1].col, dwarfs[1].id));
		Assert.Equal(0, dwarfs[0].id);
		// a negative or unreadable coordinate drops the whole list; an empty field gives none
		Assert.False(m.isPortalStage);
		Assert.Empty(m.mirrorPositionList);
		Assert.Empty(m.allBasketPosition);
		Assert.Equal(10, m.missionInfoDic[(ETileColor)2].count);
		Assert.Equal(1, m.missionInfoDic[(ETileColor)4].hidden);
		Assert.Equal(new[] { EItemType.BGame_M4, EItemType.BGame_AddMoveCount, EItemType.Invalid }, m.itemBeforeGameList);
		// absent fields: one heart, no boss, no marbles, no coordinates
		Assert.Equal(1, m.getHeart());
		Assert.Equal(-1, m.bossID);
		Assert.Empty(m.allMarbleIndex);
		Assert.Empty(m.shadowCoordDataList);
	}
}
