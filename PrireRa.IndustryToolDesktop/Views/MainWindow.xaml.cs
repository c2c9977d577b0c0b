/*
 * Declares two enums: four alignment sides and three parameter types.
 */
namespace PrireRa.IndustryToolDesktop.Views
{
	#region 枚举值
	public enum SwitchWinAligment
	{
		Left,
		Top,
		Right,
		Bottom
	}

	public enum ParamsType
	{
		Default,
		CmToM,
		CmSecToKmH
	}
	#endregion
}
