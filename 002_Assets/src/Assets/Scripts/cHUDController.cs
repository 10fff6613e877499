/*
 * Each frame, matches the bomb and pause buttons to what the character controller reports, and
 * cancels the bomb button's sounds when it is hidden.
 */
using UnityEngine;

public class cHUDController : cScreenInitialiser
{
    public cBombButton m_BombButton;
    public GameObject m_PauseButton;


    private void Update()
    {
        // The bomb button is toggled only when its state differs from the wanted one, so the sound
        // cancel below runs once per hide.
        if (cMasterManager.GetInstance().m_CharacterManager.m_CharacterController.ShouldShowBombButton() != m_BombButton.gameObject.activeSelf)
        {
            m_BombButton.gameObject.SetActive(!m_BombButton.gameObject.activeSelf);

            if (m_BombButton.gameObject.activeSelf == false)
                m_BombButton.CancelSounds();
        }

        m_PauseButton.SetActive(cMasterManager.GetInstance().m_CharacterManager.m_CharacterController.ShouldShowPauseButton());
    }
}
