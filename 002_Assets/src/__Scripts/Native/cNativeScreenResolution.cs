using UnityEngine;

// The device screen's own size in pixels, as it was before the game lowered its render resolution by quality
// (cMasterManager): native views such as the web views are laid out in it
public static class cNativeScreenResolution
{
	public static void get(out int width, out int height)
	{
		Resolution resolution = cMasterManager.GetInstance().m_OriginalResolution;
		width = resolution.width;
		height = resolution.height;
	}
}
