/*
 * Handles the Android and Windows Phone back key, read as Escape on key release; on other
 * platforms it does nothing. Start looks up the menu hub and popup manager once by object name.
 * Update then picks one action per press, in priority order: close any open popups, quit during
 * the intro, ask for exit confirmation in live gameplay, or pass the press to the menu hub when no
 * game instance exists.
 */
using UnityEngine;

public class MenuResponderKeys : MonoBehaviour
{
    private MenuHub m_MenuHub;

    private PopupManager m_PopUpManager;

    private void Start()
    {
        if (GameSettings.AndroidDevice || GameSettings.WindowsPhoneDevice)
        {
            GameObject gameObject = GameObject.Find("MenuHub");
            if (gameObject != null)
            {
                m_MenuHub = gameObject.GetComponent<MenuHub>();
            }
            GameObject gameObject2 = GameObject.Find("PopUpManager");
            if (gameObject2 != null)
            {
                m_PopUpManager = gameObject2.GetComponent<PopupManager>();
            }
        }
    }

    private void Update()
    {
        if ((GameSettings.AndroidDevice || GameSettings.WindowsPhoneDevice) && Input.GetKeyUp(KeyCode.Escape))
        {
            if (m_PopUpManager.IsOpen())
            {
                m_PopUpManager.CloseAll();
                return;
            }
            // A running game handles the key itself and always returns here, so the menu hub only
            // receives the key outside gameplay.
            if (Game.Instance != null)
            {
                if (Game.Intro)
                {
                    Application.Quit();
                    return;
                }
                if (!SaveManager.IsTutorial() && !Game.Paused && !Game.PlayerManager.PlayerKilled && Game.PlayerManager.HudVisible)
                {
                    if (m_PopUpManager.Visible(EPopupType.ExitConfirmation))
                    {
                        return;
                    }
                    Game.Paused = true;
                    Game.Instance.OnExitConfirmation();
                }
                return;
            }
            if (m_MenuHub != null && m_MenuHub.ShipTappedTimer <= 0f)
            {
                m_MenuHub.OnBackKey();
            }
        }
    }
}
