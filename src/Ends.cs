/// <summary>
/// The endings and the titles the gallery shows for them, in the gallery's order.
/// </summary>
[System.Serializable]
public class Ends {
	public enum EndType {
		SLIME_TUYOI,
		SLIME_POISON,
		WAKARERO,
		NISE_SEIKEN,
		ROLICON,
		SWORD_TATE,
		DARK_ELF,
		HOUTI,
	}

	public class End {
		public string title;
	}

	static readonly string[] titles = {
		"ぐれた桃太郎",
		"熟女好きの変態",
		"連れて行かれた探偵",
		"柿に倒れた桃太郎",
		"怒った湖の精",
		"やられた浦島太郎",
		"逃げ帰った臆病者",
		"きび団子を求める鬼",
	};

	public End Get(EndType endType) {
		return new End { title = titles[(int)endType] };
	}
}
