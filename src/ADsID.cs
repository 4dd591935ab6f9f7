/// <summary>
/// Holds named string identifiers as static readonly fields for callers elsewhere to pass on. Every
/// value except DontOpen is a whole number written as a string, and no two fields share a value.
/// The class is internal, so it is reachable only from its own assembly. The fields are readonly
/// rather than const, so callers read the values at run time instead of having them copied in at
/// compile time.
/// </summary>
internal class ADsID
{
	public static readonly string kefu = "100";

	public static readonly string InformationBoard = "132";

	/// <summary>
	/// This is the only non-numeric value, since it holds display text, so unlike the rest it
	/// cannot be parsed as an integer.
	/// </summary>
	public static readonly string DontOpen = "暂不开放";

	public static readonly string QuitGame = "111";

	/// <summary>
	/// Banner fields come as top and bottom pairs, in plain and Originate forms, with CloseBanner
	/// separate from both.
	/// </summary>
	public static readonly string OpenBannerTop = "126";

	public static readonly string OpenBannerBottom = "104";

	public static readonly string OpenOriginateBannerTop = "128";

	public static readonly string OpenOriginateBannerBottom = "129";

	public static readonly string CloseBanner = "112";

	public static readonly string GetSth = "101";

	public static readonly string Pause = "105";

	public static readonly string InsertAD_01 = "106";

	public static readonly string AssistWeapons = "118";

	public static readonly string Loading = "113";

	public static readonly string Win = "114";

	public static readonly string XFICON_Menu = "119";

	public static readonly string XFICON_Game = "120";

	public static readonly string Faily = "131";

	/// <summary>
	/// From here on the values fall below 100, and because fields are grouped by name rather than
	/// by value, the numeric order jumps between groups.
	/// </summary>
	public static readonly string GemFree = "50";

	public static readonly string GemFree_Once = "51";

	public static readonly string Clothing = "52";

	public static readonly string TryOuts = "53";

	public static readonly string Endless = "54";

	public static readonly string Repair = "71";

	public static readonly string Torpedo = "72";

	public static readonly string Upgrade = "73";

	public static readonly string DoubleRawards = "74";

	public static readonly string AirPenetrator = "75";

	public static readonly string Vip = "5";

	public static readonly string Gem_300 = "7";

	public static readonly string Gem_500 = "8";

	public static readonly string Gem_1000 = "9";

	public static readonly string Gem_3000 = "10";

	public static readonly string IAPSpinNum1 = "68";

	public static readonly string IAPSpinNum3 = "69";

	public static readonly string IAPSpinNum5 = "70";

	public static readonly string Buy_tiger = "60";

	public static readonly string Buy_gold_M4 = "62";

	public static readonly string Buy_gold_T_34_76 = "63";

	public static readonly string Buy_bao_III = "64";

	/// <summary>
	/// Buy_bao2 follows Buy_bao_III yet holds 61, so look values up by field, never by position in
	/// the list.
	/// </summary>
	public static readonly string Buy_bao2 = "61";

	public static readonly string Buy_xieerman_a3 = "65";

	public static readonly string Buy_KV_1 = "66";

	public static readonly string Buy_heibao = "67";

	public static readonly string StarterPack1 = "57";

	public static readonly string StarterPack2 = "58";

	public static readonly string StarterPack3 = "59";

	public static readonly string German_PanzerIII = "25";

	public static readonly string UK_Crocodile = "26";

	public static readonly string Russian_T34_85 = "27";

	public static readonly string UK_Cromwel = "28";

	public static readonly string USA_M4_EasyEight = "29";

	public static readonly string Russian_T34_76 = "30";

	public static readonly string initAndroid = "800";
}
