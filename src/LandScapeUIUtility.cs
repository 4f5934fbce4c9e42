using UnityEngine;

/// <summary>
/// The UI is laid out for 1136 x 640 (the reference aspect). On a narrower screen (e.g. 4:3) the
/// UI root's manual height grows so the 1136 width still fits, and the UI anchored to the top or
/// bottom edge moves out by half the extra height.
/// </summary>
public class LandScapeUIUtility
{
	public enum AlignmentType
	{
		Alignment_Top,
		Alignment_Bottom
	}

	// The last height GetManualHeight returned.
	public static int		_manualHeight		= 640;

	/// <summary>
	/// 640 at 1136:640 or wider; on a 4:3 screen 1136 * 3 / 4 = 852.
	/// </summary>
	public static int GetManualHeight()
	{
		_manualHeight = Mathf.Max(640, Mathf.RoundToInt(1136f * Screen.height / Screen.width));
		
		return _manualHeight;
	}

	/// <summary>
	/// Moves a UI object placed for a 640 high screen to the same distance from the top or bottom
	/// edge of this screen.
	/// </summary>
	public static void Set_IMAX_UIAlignment(GameObject uiObject, AlignmentType type)
	{
		uiObject.transform.localPosition = GetConvertedIMaxPosition(uiObject.transform.localPosition, type);
	}

	/// <summary>
	/// The position for this screen of a position laid out for 640: raised (top) or lowered
	/// (bottom) by half the height above 640.
	/// </summary>
	public static Vector3 GetConvertedIMaxPosition(Vector3 position, AlignmentType type)
	{
		float offset = (GetManualHeight() - 640) * 0.5f;
		
		return position + new Vector3(0f, (type == AlignmentType.Alignment_Top) ? offset : -offset, 0f);
	}
}
