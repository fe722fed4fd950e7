/// <summary>
/// Drawing constants of the camera-bound draw roots (GmObjCamera, GmObjDrawRoot).
/// </summary>
public class GM_DEF
{
	/// <summary>
	/// Number of draw-depth slots: an object of priority pri sits at z = (N - pri) + 1, and the
	/// cameras' far plane is N + 8, the 264 GmMain gives its layer cameras. N equals
	/// GmObject.MAX_PRI, so the depths match GmObjSprite's.
	/// </summary>
	public const int SYS_DRAW_DEPTH_NUM = 256;
}
