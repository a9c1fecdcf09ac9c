/*
 * Two tests each start with Fresh(). The first checks that Utility's save helpers return ints,
 * enums, lists and dictionaries unchanged, and give defaults for reset or absent keys. The second
 * checks that PopupManager darkens only the top popup and, when that popup is removed, makes the
 * lower one current and dark again.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static GameStart;

[Collection("game")]
public class NguiTests
{
	[Fact]
	public void SavedValuesListsAndDictionariesComeBackThroughNGUISaveAndLoad()
	{
		Fresh();
		Assert.True(Utility.saveValue<int>("test_value", 42));
		Assert.Equal(42, Utility.loadValue<int>("test_value"));
		Utility.saveValue<EItemType>("test_enum", EItemType.InGame_Shuffle);
		Assert.Equal(EItemType.InGame_Shuffle, Utility.loadValue<EItemType>("test_enum"));
		Utility.saveList<int>("test_list", new List<int> { 3, 1 });
		Assert.Equal(new[] { 3, 1 }, Utility.loadList<int>("test_list"));
		Utility.saveDictionary<int, string>("test_dic", new Dictionary<int, string> { { 1, "a" }, { 2, "b" } });
		Assert.Equal("b", Utility.loadDictionary<int, string>("test_dic")[2]);

		// Once reset, the key reads as not stored and loadValue falls back to the int default 0; a
		// key never saved loads as an empty list, not null, or Assert.Empty would fail.
		Utility.resetSavedData("test_value");
		Assert.False(Utility.isValueStored("test_value"));
		Assert.Equal(0, Utility.loadValue<int>("test_value"));
		Assert.Empty(Utility.loadList<int>("test_missing"));
	}

	/// <summary>
	/// Builds a bare PopupBase through the engine and parents it under the UI panel, so its tweens
	/// run there.
	/// </summary>
	static PopupBase Popup(string name, GameObject panel)
	{
		GameObject go = Engine.Create(name, typeof(PopupBase));
		go.transform.parent = panel.transform;
		return go.GetComponent<PopupBase>();
	}

	[Fact]
	public void PopupTweensReportToPopupManagerWhichBringsTheLowerPopupBack()
	{
		Fresh();
		GameObject panel = UIPanelFinder.Panel.gameObject;
		PopupManager manager = PopupManager.sharedManager;
		PopupBase first = Popup("First", panel);
		Engine.Run(1f);
		Assert.Equal(1f, first.darkness.alpha);

		// A second popup becomes current, and the first one's darkness drops from 1 to 0.
		PopupBase second = Popup("Second", panel);
		Engine.Run(1f);
		Assert.Same(second, manager.currentPopup);
		Assert.Equal(0f, first.darkness.alpha);
		Assert.Equal(1f, second.darkness.alpha);

		manager.removePopupInQueue();
		Engine.Run(1f);
		// Unity's == reports a destroyed object as null, so this shows the removed popup was
		// destroyed.
		Assert.True(second == null);
		Assert.Same(first, manager.currentPopup);
		Assert.Equal(1f, first.darkness.alpha);
		Assert.Equal("", string.Join("\n", Engine.Errors));
	}
}
