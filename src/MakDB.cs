/*
 * Lists the piece themes for sale, each with a name, a price and a hidden object holding its eight
 * sprites, and looks them up by index. The list is built when MakDB is first used. Each MakEntry
 * then creates its theme object, keeps it across level loads, and loads sprites from its folder.
 */
using UnityEngine;
using System.Collections.Generic;

public class MakEntry {
	public string _Name;
	public int _Price;
	public GameObject _Theme;

	public MakEntry(string name, int price, string folder) {
		_Name = name;
		_Price = price;
		_Theme = new GameObject("mak_theme " + name);
		_Theme.SetActive(false);
		Object.DontDestroyOnLoad(_Theme);
		MakTheme theme = _Theme.AddComponent<MakTheme>();
		// Each sprite path is the folder plus a fixed file name, e.g. "_ui/_mak/wood/black_king"
		// for Wood.
		theme.black = Resources.Load<Sprite>(folder + "/black");
		theme.black_a = Resources.Load<Sprite>(folder + "/black_a");
		theme.black_king = Resources.Load<Sprite>(folder + "/black_king");
		theme.black_king_a = Resources.Load<Sprite>(folder + "/black_king_a");
		theme.white = Resources.Load<Sprite>(folder + "/white");
		theme.white_a = Resources.Load<Sprite>(folder + "/white_a");
		theme.white_king = Resources.Load<Sprite>(folder + "/white_king");
		theme.white_king_a = Resources.Load<Sprite>(folder + "/white_king_a");
	}
}

public class MakDB {
	public static List<MakEntry> _DBMak = new List<MakEntry> {
		new MakEntry("Classic", 0, "_ui/_mak"),
		new MakEntry("Wood", 100, "_ui/_mak/wood"),
		new MakEntry("Marble", 200, "_ui/_mak/marble"),
		new MakEntry("Gold", 500, "_ui/_mak/gold"),
	};

	/// <summary>
	/// Any index outside 0 to 3 throws, since the list has four entries.
	/// </summary>
	public static MakEntry GetMak(int index) {
		return _DBMak[index];
	}

	public static string GetName(int index) {
		return _DBMak[index]._Name;
	}

	public static int GetPrice(int index) {
		return _DBMak[index]._Price;
	}
}
