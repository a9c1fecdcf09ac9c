// Stands in for NGUI's Localization and UILocalize: texts by key from the text asset Resources/Localization.txt (CSV: KEY, then one column per language).
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class Localization
{
	static string[] mLanguages;
	static Dictionary<string, string[]> mTexts;
	static string mLanguage;

	// the column in use (the first language by default); setting it relocalizes the active UILocalize labels
	public static string language
	{
		get
		{
			Load();
			return mLanguage;
		}
		set
		{
			Load();
			mLanguage = value;
			foreach (UILocalize loc in Object.FindObjectsOfType(typeof(UILocalize))) loc.OnLocalize();
		}
	}

	public static bool Exists(string key)
	{
		Load();
		return mTexts.ContainsKey(key);
	}

	// the text of key in the current language, English when that is empty, the key itself when missing
	public static string Get(string key)
	{
		Load();
		string[] texts;
		if (!mTexts.TryGetValue(key, out texts)) return key;
		int i = System.Array.IndexOf(mLanguages, mLanguage);
		return i > 0 && texts[i] != "" ? texts[i] : texts[0];
	}

	static void Load()
	{
		if (mTexts != null) return;
		mTexts = new Dictionary<string, string[]>();
		TextAsset asset = Resources.Load("Localization", typeof(TextAsset)) as TextAsset;
		List<List<string>> rows = ReadCsv(asset != null ? asset.text : "KEY,English");
		List<string> header = rows[0];
		mLanguages = header.GetRange(1, header.Count - 1).ToArray();
		if (mLanguage == null) mLanguage = mLanguages[0];
		for (int r = 1; r < rows.Count; r++)
		{
			List<string> row = rows[r];
			if (row[0] == "") continue;
			string[] texts = new string[mLanguages.Length];
			for (int i = 0; i < texts.Length; i++) texts[i] = i + 1 < row.Count ? row[i + 1] : "";
			mTexts[row[0]] = texts;
		}
	}

	// fields split by commas; a quoted field may hold commas, line breaks and doubled quotes
	static List<List<string>> ReadCsv(string text)
	{
		List<List<string>> rows = new List<List<string>>();
		List<string> row = new List<string>();
		StringBuilder field = new StringBuilder();
		bool quoted = false;
		text = text.TrimStart('\uFEFF');
		for (int i = 0; i < text.Length; i++)
		{
			char c = text[i];
			if (quoted)
			{
				if (c != '"') field.Append(c);
				else if (i + 1 < text.Length && text[i + 1] == '"') field.Append(text[++i]);
				else quoted = false;
			}
			else if (c == '"') quoted = true;
			else if (c == ',' || c == '\n')
			{
				row.Add(field.ToString());
				field.Length = 0;
				if (c == '\n')
				{
					rows.Add(row);
					row = new List<string>();
				}
			}
			else if (c != '\r') field.Append(c);
		}
		row.Add(field.ToString());
		rows.Add(row);
		return rows;
	}
}

public class UILocalize : MonoBehaviour
{
	public string key;

	// the text shown: sets the label on this object
	public string value
	{
		set
		{
			UILabel label = GetComponent<UILabel>();
			if (label != null) label.text = value;
		}
	}

	void OnEnable()
	{
		OnLocalize();
	}

	// an empty key is taken from the label's text
	public void OnLocalize()
	{
		if (string.IsNullOrEmpty(key))
		{
			UILabel label = GetComponent<UILabel>();
			if (label != null) key = label.text;
		}
		if (!string.IsNullOrEmpty(key)) value = Localization.Get(key);
	}
}
