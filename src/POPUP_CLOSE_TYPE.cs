/// <summary>
/// What closing a popup does: hide it, or destroy it (the popups made from prefabs).
/// </summary>
public enum POPUP_CLOSE_TYPE
{
	PCT_NODESTROY,
	PCT_DESTROY,
}
