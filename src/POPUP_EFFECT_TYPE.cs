/// <summary>
/// How a popup comes and goes: scaled, or slid.
/// </summary>
public enum POPUP_EFFECT_TYPE
{
	PET_SCALE,
	PET_MOVE,
}
