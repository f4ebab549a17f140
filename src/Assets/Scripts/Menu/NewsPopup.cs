/*
 * Shows a news message in the menu once per session, either fetched from a server or, when
 * hoaxNews is set, a fixed image and text. SetScreen chooses between the two cases. FetchNewsFeed
 * posts the version, device id and OS in a form. WaitForRequest stores the reply and sets
 * m_RequestReceived, which Update consumes to fill the text and, if the reply has an UPDATE_URL:
 * marker, to show an update button. The static m_Shown flag keeps the news from appearing again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NewsPopup : MonoBehaviour
{
	// --------- Variables ---------
	[SerializeField]
	SharedAssets sharedLogic;

    /// Private Members ///
    [SerializeField]
    private GameObject background;
	[SerializeField]
	private tk2dTextMesh textTitle;
	[SerializeField]
	private tk2dTextMesh textNews;
    [SerializeField]
    private tk2dTextMesh textLoading;
    [SerializeField]
    private GameObject closeButton;
	[SerializeField]
	private GameObject updateButton;
	[SerializeField]
	private GameObject imageHoaxNews;
	[SerializeField]
	private tk2dTextMesh textHoaxNews;
	[SerializeField]
	private bool hoaxNews;

    /// <summary>
    /// Raw reply text. Update reads it only after m_RequestReceived is set.
    /// </summary>
    private string m_NewsFeed = null;
	private string m_UpdateUrl = null;

    private bool m_RequestReceived = false;
    /// <summary>
    /// Static, so it holds across instances for the whole session. Once it is true, SetScreen hides
    /// every part of the popup.
    /// </summary>
    private static bool m_Shown = false;

	// Variables //
	private static string SEND_URL = "http://news.example/motd/motd.php";

	// --------- Monobehaviour Functions ---------
	/// Start ///
	void Start()
    {
        m_RequestReceived = false;
	}

    /// Update ///
    void Update()
    {
		if (!hoaxNews)
		{
	        if (m_RequestReceived == true)
	        {
	            textLoading.gameObject.SetActive(false);

				string newsString = m_NewsFeed;
				string urlString = string.Empty;
				// Text before the marker is the news and text after it is the update link.
				// Example: "Hi UPDATE_URL:x" gives the news "Hi " and the link "x".
				if (newsString.Contains("UPDATE_URL:"))
				{
					string[] strings = newsString.Split(new string[] { "UPDATE_URL:" }, System.StringSplitOptions.RemoveEmptyEntries);
					newsString = strings[0];
					urlString = strings[1];
				}

				textNews.text = newsString;
				if (urlString.Length > 0)
				{
					m_UpdateUrl = urlString;
					updateButton.SetActive(true);
				}

	            // Cleared so that each reply is applied only once.
	            m_RequestReceived = false;
	        }
		}
    }

    /// Public Functions ///
    public void SetScreen()
    {
		// Make sure the hoax news is hidden each time.
		imageHoaxNews.SetActive(false);
		textHoaxNews.gameObject.SetActive(false);

        // hide the buttons because we don't know if there'll be updates yet.
        updateButton.SetActive(false);
        if (m_Shown == true)
        {
            background.SetActive(false);
            textTitle.gameObject.SetActive(false);
            textNews.gameObject.SetActive(false);
            textLoading.gameObject.SetActive(false);
            closeButton.SetActive(false);
			updateButton.SetActive(false);
        }
        else
        {
			if (hoaxNews == true)
			{
                textLoading.gameObject.SetActive(false);
				textHoaxNews.gameObject.SetActive(true);
				imageHoaxNews.SetActive(true);
			}
			else
			{
            FetchNewsFeed();
			}
        }
    }

    /// Private Functions  ///
    private void FetchNewsFeed()
    {
        WWWForm map = new WWWForm();
        map.AddField("version", VersionData.Version);
        map.AddField("deviceID", SystemInfo.deviceUniqueIdentifier);
        map.AddField("OS", SystemInfo.operatingSystem);

        WWW www = new WWW(SEND_URL, map.data);
        StartCoroutine(WaitForRequest(www));
    }

    private IEnumerator WaitForRequest(WWW www)
    {
        // Yielding the WWW object resumes this coroutine once the request has finished.
        yield return www;

        if (Tuner.DebugNewsMenu == true)
        {
            // check for errors
            if (string.IsNullOrEmpty(www.error))
            {
                if (Tuner.OutputGame == true)
                {
                    Debug.Log("News received!" + www.text);
                }
            }
            else
            {
                if (Tuner.OutputGame == true)
                {
                    Debug.Log("WWW Error: " + www.error);
                }
            }
        }

        // news data is good.
        if (string.IsNullOrEmpty(www.error))
        {
            m_NewsFeed = www.text;
            m_RequestReceived = true;
        }

        // news has been shown for this session.
        m_Shown = true;
    }

    private void OnCloseButton()
    {
		// In the hoaxNews case no request runs, so closing the popup is what marks the news as
		// shown.
		if (hoaxNews == true)
		{
			m_Shown = true;
		}
    }

	private void OnUpdateButton()
	{
		Application.OpenURL(m_UpdateUrl);
	}
}
