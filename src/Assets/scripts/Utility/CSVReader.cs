/*
 * Converts between CSV text and a dictionary keyed by column name, where each name maps to that
 * column's non-empty cells in row order. Load reads a TextAsset under Resources/Data and hands its
 * text to ReadCSV. Save writes the reverse layout, header row first and every field quoted, to a
 * .txt file under Assets/Resources.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System;

public static class CSVReader {
	
	public static Dictionary<string, List<string>> Load(string textName) {
		string path = "Data/";
		TextAsset ta = Resources.Load(path + textName) as TextAsset;
		return ReadCSV(ta.text);
	}
	
	public static Dictionary<string, List<string>> ReadCSV(string csv) {
		Dictionary<string, List<string>> dict = new Dictionary<string, List<string>>();
		
		// 문자열 정리 (trim)
		Trim(ref csv);
		
		// 1) 줄 단위 나눈다
		string[] rows = csv.Split(new char[]{'\n'}); // \n 특수 문자 주의
		
		// 2) 첫줄은 컬럼명
		string[] colNames = rows[0].Split(new char[]{','});
		// Duplicate header names make Dictionary.Add throw.
		for (int i = 0; i < colNames.Length; ++i) {
			Trim(ref colNames[i]);
			string colName = colNames[i];
			List<string> newColumn = new List<string>();
			
			dict.Add(colName, newColumn);
		}
		
		// 3) 각 줄별로
		for (int i = 1; i < rows.Length; ++i) {
			// Blank lines, such as the one left after a trailing newline, are skipped.
			if(rows[i] == string.Empty) continue;
			
			// Every comma starts a new field, including a comma between quotes.
			string[] cols = rows[i].Split(new char[]{','});
			
			// 4) 각 열의 값을 파싱한다
			for (int j = 0; j < colNames.Length; ++j) {
				string colName = colNames[j];
				
				List<string> column = dict[colName];
				// A row shorter than the header gets empty cells for the missing columns; cells
				// past the header count are ignored.
				string col = j < cols.Length ? cols[j] : string.Empty;
				Trim(ref col);
				
				// Empty cells are dropped, not stored, so a column's list can be shorter than the
				// row count and its indices need not match another column's.
				if(col == string.Empty) continue;
				
				// 5) 파싱된 데이타를 컬럼데이타 리스트에 넣는다
				column.Add(col);
			}
		}
		
		return dict;
	}
	
	public static void Save(Dictionary<string, List<string>> dict, string dirName, string textName) {
		string colName = string.Empty;
		string col = string.Empty;
		string addString = string.Empty;
		
		List<List<string>> columnList = new List<List<string>>();
		
		// Each column becomes one list with its header at index 0, so index i of every list
		// belongs to output line i.
		foreach (var obj in dict) {
			List<string> newStrings = new List<string>();
			newStrings.Add(obj.Key);
			newStrings.AddRange(obj.Value);
			
			columnList.Add(newStrings);
		}
		
		// 가장 큰 count를 가져옴
		int longestCount = 0;
		for(int i = 0 ; i < columnList.Count ; i++) {
			if(longestCount < columnList[i].Count) {
				longestCount = columnList[i].Count;
			}
		}
		// csv formatting
		string writer = string.Empty;
		for(int i = 0 ; i < longestCount ; i++) {
			for(int j = 0 ; j < columnList.Count ; j++) {
				// A comma goes before every field except the first on a line, which is found by
				// checking whether the text so far ends in a newline.
				if(writer != string.Empty && writer[writer.Length-1] != '\n') {
					writer += ",";
				}
				
				if(i < columnList[j].Count) {
					writer += "\"" + columnList[j][i] + "\"";
				} else {
					// A cell missing from a shorter column is written as a quoted space, and the
					// Replace below turns each one into an empty quoted field.
					writer += "\" \"";
				}
			}
			
			writer += "\n";
		}
		
		writer = writer.Replace("\" \"", "\"\"");
		
		// Write File
		StreamWriter sw = File.CreateText("Assets/Resources/" + dirName + textName + ".txt");
		sw.Write(writer);
		sw.Close();
	}
	
	public static void Trim(ref string str) {
		// Each set is stripped only at the two ends and in this order: newlines, then carriage
		// returns, then quotes.
		str = str.Trim(new char[]{'\n'});
		str = str.Trim(new char[]{'\r'});
		str = str.Trim(new char[]{'"'});
	}
}
