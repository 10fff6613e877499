/*
 * Each time the screen is enabled after the first, it shows the screenshot manager's current
 * texture in this screen's image.
 */
using UnityEngine;
using UnityEngine.UI;

public class cScreenShotScreen : cScreenInitialiser 
{
    public Image m_ScreenShot;

    public override void OnEnable()
    {
		// The first enable finds the flag false and skips this, because base.OnEnable sets it only
		// afterwards.
		if (m_bInitialised == true)
		{
            if (cMasterManager.GetInstance().m_ScreenShotManager != null)
            {
                Texture2D currentScreenShot = cMasterManager.GetInstance().m_ScreenShotManager.m_CurrentScreenShot;
                if (currentScreenShot)
                {
                    // Wraps the whole texture in a sprite pivoted at its centre; if there is no
                    // manager or no texture, the previous sprite stays.
                    Sprite screenShotAsSprite = Sprite.Create(currentScreenShot, new Rect(0.0f, 0.0f, currentScreenShot.width, currentScreenShot.height), new Vector2(0.5f, 0.5f));
                    m_ScreenShot.sprite = screenShotAsSprite;
                }
            }
		}
		base.OnEnable();
    }
}
