/*
 * Options panel with music, sound, Facebook, language, credits, about and more-games buttons.
 * Start decides which optional buttons are active. The one-time setup in Update shifts the button
 * group, syncs the toggle icons and fills and registers the texts. Each successful Appear
 * refreshes the Facebook state, and the private On handlers toggle settings or open pop-ups.
 */
using UnityEngine;
using IFacebook;

public class MenuOptions : MenuBase
{
	private const float MENU_GLOBAL_MARGIN = 10f;
	private const float MENU_CHINA_MARGIN = 22f;

	[SerializeField]
	private GameObject parentButtons;
	[SerializeField]
	private GameObject buttonMusic;
	[SerializeField]
	private GameObject buttonSoundFx;
	[SerializeField]
	private GameObject buttonFacebook;
	[SerializeField]
	private GameObject buttonAbout;
	[SerializeField]
	private GameObject buttonMoreGames;
	[SerializeField]
	private GameObject buttonCredits;
	[SerializeField]
	private GameObject buttonLanguage;
	[SerializeField]
	private GameObject iconMusicEnabled;
	[SerializeField]
	private GameObject iconSoundFxEnabled;
	[SerializeField]
	private GameObject iconFacebookEnabled;

	[SerializeField]
	private tk2dTextMesh textUserId;
	[SerializeField]
	private tk2dTextMesh textGameVersion;

	// text
	[SerializeField]
	private tk2dTextMesh textLogIn;
	[SerializeField]
	private tk2dTextMesh textLogOut;
	[SerializeField]
	private tk2dTextMesh textMusic;
	[SerializeField]
	private tk2dTextMesh textSoundFx;
	[SerializeField]
	private tk2dTextMesh textTutorial;
	[SerializeField]
	private tk2dTextMesh textCredits;
	[SerializeField]
	private tk2dTextMesh textLanguage;
	[SerializeField]
	private tk2dTextMesh textMoreGames;
	[SerializeField]
	private tk2dTextMesh textAbout;

	protected override void Start()
	{
		// The optional buttons follow tuner flags; the Facebook button needs both a connection and
		// a leaderboard object.
		buttonAbout.SetActive(Tuner.EnableAboutButton);
		buttonMoreGames.SetActive(Tuner.EnableMoreGamesButton);

		if (ConnectionTester.Connection && OctopusClient.Instance.Leaderboard != null)
			buttonFacebook.SetActive(true);
		else
			buttonFacebook.SetActive(false);

		base.Start();
	}
	
	protected override void Update()
	{
		if (m_Positioned && !m_Initialized && menuHub.SharedAssets.Initialized)
		{
			// With both about and more-games disabled, the group shifts down once, because this
			// block runs a single time: 10 units when the language button is active, 22 when it is
			// not.
			if (!Tuner.EnableAboutButton && !Tuner.EnableMoreGamesButton)
			{
				if (buttonLanguage.activeSelf)
					parentButtons.transform.localPosition += Vector3.down*MENU_GLOBAL_MARGIN;
				else
					parentButtons.transform.localPosition += Vector3.down*MENU_CHINA_MARGIN;
			}

			UpdateMusicIcon();
			UpdateSoudEffectIcon();
			UpdateUserId();
			UpdateGameVersion();

			// set texts
			textLogIn.text = TextData.GetText("TID_LOG_IN");
			textLogOut.text = TextData.GetText("TID_LOG_OUT");
			textMusic.text = TextData.GetText("TID_MUSIC");
			textSoundFx.text = TextData.GetText("TID_SOUND_FX");
			textTutorial.text = TextData.GetText("TID_TUTORIAL");
			textCredits.text = TextData.GetText("TID_CREDITS");
			textLanguage.text = TextData.GetText("TID_LANGUAGE");
			textMoreGames.text = TextData.GetText("TID_MORE_GAMES");
			textAbout.text = TextData.GetText("TID_ABOUT");

			// register texts
			TextVault.AddText("TID_LOG_IN", textLogIn);
			TextVault.AddText("TID_LOG_OUT", textLogOut);
			TextVault.AddText("TID_MUSIC", textMusic);
			TextVault.AddText("TID_SOUND_FX", textSoundFx);
			TextVault.AddText("TID_TUTORIAL", textTutorial);
			TextVault.AddText("TID_CREDITS", textCredits);
			TextVault.AddText("TID_LANGUAGE", textLanguage);
			TextVault.AddText("TID_MORE_GAMES", textMoreGames);
			TextVault.AddText("TID_ABOUT", textAbout);

			m_Initialized = true;
		}
		
		base.Update();
	}
	
	public override bool Appear(EMenuDirection fromDirection, bool instant)
	{
		if (!base.Appear(fromDirection, instant))
			return false;

		// The icon is refreshed on every successful appearance because the login branch of
		// OnFacebookUp does not refresh it.
		UpdateFacebookIcon();

		return true;
	}

	private void UpdateMusicIcon()
	{
		if (SaveManager.Music)
			iconMusicEnabled.SetActive(true);
		else
			iconMusicEnabled.SetActive(false);
	}

	private void UpdateSoudEffectIcon()
	{
		if (SaveManager.Sounds)
			iconSoundFxEnabled.SetActive(true);
		else
			iconSoundFxEnabled.SetActive(false);
	}

	public void UpdateFacebookIcon()
	{
		if (FB.IsLoggedIn)
		{
			iconFacebookEnabled.SetActive(true);
			// The log-in and log-out labels swap by layer rather than active state: one goes to
			// the hidden layer, the other to the HUD layer.
			textLogIn.gameObject.layer = LayerUtils.LAYER_ID_HIDDEN;
			textLogOut.gameObject.layer = LayerUtils.LAYER_ID_HUD;
		}
		else
		{
			iconFacebookEnabled.SetActive(false);
			textLogIn.gameObject.layer = LayerUtils.LAYER_ID_HUD;
			textLogOut.gameObject.layer = LayerUtils.LAYER_ID_HIDDEN;
		}
	}

	private void UpdateUserId()
	{
		textUserId.gameObject.SetActive(false);
		// A missing id reads as the -1 default, so the label stays inactive until an id has been
		// stored.
		int userId = PlayerPrefs.GetInt("octopusid", -1);
		if (userId != -1)
		{
			string textString = "ID: " + userId;
			textUserId.text = textString;
			textUserId.gameObject.SetActive(true);
		}
	}

	private void UpdateGameVersion()
	{
		// update text
		textGameVersion.text = VersionData.Version;
	}

	private void OnLanguage()
	{
		// The pop-up's Show is a coroutine, so it is started on this component rather than called
		// directly.
		StartCoroutine(menuHub.PopUpManager.Show(EPopupType.Language));
	}

	private void OnMusicUp()
	{
		// swap state
		SaveManager.Music = !SaveManager.Music;
		// save
		SaveManager.SaveAudio();
		// PlayerPrefs.Save writes the preferences to disk right away instead of waiting for the
		// application to quit.
		PlayerPrefs.Save();
		// update icon
		UpdateMusicIcon();
		// music effect
		if (SaveManager.Music)
		{
			// Turning music on starts the menu music and fades the main track in; turning it off
			// stops the main track.
			menuHub.SoundManager.PlayMusicMenus(0.0f);
			menuHub.SoundManager.SetFadeInMain(EMusicFadeTime.Normal);
		}
		else
			menuHub.SoundManager.StopMusicMain();
    }

	private void OnSoundFxUp()
	{
		// swap state
		SaveManager.Sounds = !SaveManager.Sounds;
		// save
		SaveManager.SaveAudio();
		PlayerPrefs.Save();
		// update icon
		UpdateSoudEffectIcon();
	}

	private void OnFacebookUp()
	{
		if (FB.IsLoggedIn)
		{
			FB.Logout();
			// Logout refreshes the icon at once. The login branch only starts the login, on the
			// scoreboard menu and through SocialNetworking.
			UpdateFacebookIcon();
		}
		else
		{
			menuHub.MenuScoreboardMain.StartLoggingIn();
			SocialNetworking.Instance.FacebookLoginButton();
		}
	}

	private void OnMoreGames()
	{
		
	}

	private void OnAbout()
	{
		// The about text takes the game version as its parameter and is shown left-aligned in the
		// info pop-up.
		string textString = TextData.GetText("TID_ABOUT_TELECOM");
		textString = TextUtils.SetParameter(textString, VersionData.Version);
		menuHub.PopUpManager.Info.SetAlignment(InfoPopUp.Alignment.Left);
		menuHub.PopUpManager.Info.SetText(textString);
		StartCoroutine(menuHub.PopUpManager.Show(EPopupType.Info));
	}
}
