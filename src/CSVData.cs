using UnityEngine;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// Rows of text cells, one row a line, cells split by commas.
/// </summary>
public class CSVData {

	List<string[]> rowList = new List<string[]>();

	//Resources内のテキストを読み込む
	public void LoadCSVString(string fileName) {
		TextAsset textAsset = Resources.Load(fileName) as TextAsset;
		SetCSVString(textAsset == null ? string.Empty : textAsset.text);
	}

	//文字列を解析する (空行は読み飛ばす)
	public void SetCSVString(string csvText) {
		rowList.Clear();
		foreach(string line in csvText.Split('\n')) {
			string row = line.TrimEnd('\r');
			if(row != string.Empty) {
				rowList.Add(row.Split(','));
			}
		}
	}

	/// <summary>
	/// Null past the data.
	/// </summary>
	public string GetString(int row, int col) {
		if(row < 0 || row >= rowList.Count || col < 0 || col >= rowList[row].Length) {
			return null;
		}
		return rowList[row][col];
	}

	public int GetInteger(int row, int col) {
		return int.Parse(GetString(row, col), CultureInfo.InvariantCulture);
	}

	public float GetFloat(int row, int col) {
		return float.Parse(GetString(row, col), CultureInfo.InvariantCulture);
	}

	//指定列が一致する最初の行 (無ければ-1)
	public int SearchColumnString(int col, string text) {
		for(int i = 0; i < rowList.Count; i++) {
			if(GetString(i, col) == text) {
				return i;
			}
		}
		return -1;
	}
}
