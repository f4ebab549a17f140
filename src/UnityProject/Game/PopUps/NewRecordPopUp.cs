/*
 * Announces a new high score. Show restarts the fireworks and music. SetStats marks the popup as
 * opening and starts UpdateStats, which picks the button layout from the Facebook login state,
 * refills lives that are below max, and writes the old and new record lines before clearing
 * m_Opening. CreatePost passes the kept score to the NewRecordPost popup, and Continue hides this
 * one.
 */
using System.Collections;
using UnityEngine;

public class NewRecordPopUp : PopUp
{
    [SerializeField]
    private GameObject buttonContinueCenter;
    [SerializeField]
    private GameObject buttonContinueSide;
    [SerializeField]
    private GameObject buttonFacebook;

    [SerializeField]
    private TextStripe stripeMaxLives;

    /*** Text: Content ***/
    [SerializeField]
    private tk2dTextMesh textTitle;
    [SerializeField]
    private tk2dTextMesh textContinue;

    [SerializeField]
    private GameObject description;
    [SerializeField]
    private tk2dTextMesh textOldRecord;
    [SerializeField]
    private tk2dTextMesh textNewRecord;
    
    /// <summary>
    /// Absolute y of the old-record line in the scene, read in Init; the two record lines are later
    /// placed at plus and minus this value.
    /// </summary>
    private float m_RecordMarginY;
    /// <summary>
    /// Score kept by UpdateStats for CreatePost.
    /// </summary>
    private int m_NewScore;

    public override void Init()
    {
        textTitle.text = TextData.GetText("TID_NEW_RECORD");
        textContinue.text = TextData.GetText("TID_CONTINUE");
        
        TextVault.AddText("TID_NEW_RECORD", textTitle);
        TextVault.AddText("TID_CONTINUE", textContinue);
        
        stripeMaxLives.Prepare();
        
        m_RecordMarginY = textOldRecord.gameObject.transform.localPosition.y;
        m_RecordMarginY = Mathf.Abs(m_RecordMarginY);

        base.Init();
    }
    
    public override void Show()
    {
        Game.Fireworks.Stop();
        Game.Fireworks.Activate(15, 0.075f, 0.6f, true);
        
        Game.SoundManager.PlayMusicLevelUp();
        
        base.Show();
    }

    public void SetStats(int oldScore, int newScore)
    {
        SetOpening();
        StartCoroutine(UpdateStats(oldScore, newScore));
    }

    private IEnumerator UpdateStats(int oldScore, int newScore)
    {
        // A logged-in player gets the side Continue button next to the Facebook button; otherwise
        // only the centered Continue button shows.
        if(SocialNetworking.IsFacebookLoggedIn())
        {
            buttonContinueCenter.SetActive(false);
            buttonContinueSide.SetActive(true);
			buttonFacebook.SetActive(true);
        }
        else
        {
            buttonContinueCenter.SetActive(true);
            buttonContinueSide.SetActive(false);
			buttonFacebook.SetActive(false);
        }
        
        yield return new WaitForFixedUpdate();

        m_NewScore = newScore;

        if(SaveManager.PlayerLives < SaveManager.PlayerLivesMax)
        {
            SaveManager.RefillAllLives();
        }
        
        yield return new WaitForFixedUpdate();

        string text = string.Empty;

        // An old score of 0 or less counts as no earlier record: both lines move to y 0, the old
        // line is emptied and only the new score shows. Otherwise, with a margin of 12, the old
        // line sits at y 12 and the new one at -12.
        if(oldScore <= 0)
        {
            SetDescriptionOffset(0.0f);
            
            yield return new WaitForFixedUpdate();

            text = TextUtils.SetParameter(TextData.GetText("TID_NEW_RECORD_POINTS"), newScore.ToString());
            textNewRecord.text = text;
            
            yield return new WaitForFixedUpdate();
            
            textOldRecord.text = string.Empty;
   
        }
        else
        {
            SetDescriptionOffset(m_RecordMarginY);
            
            yield return new WaitForFixedUpdate();
            
            text = TextUtils.SetParameter(TextData.GetText("TID_RECORD_BROKEN"), oldScore.ToString());
            textOldRecord.text = text;
            
            yield return new WaitForFixedUpdate();
            
            text = TextUtils.SetParameter(TextData.GetText("TID_NEW_RECORD_POINTS"), newScore.ToString());
            textNewRecord.text = text;
            
        }

        m_Opening = false;
    }

    /// <summary>
    /// Mirrors the two lines around y 0 and keeps their x and z.
    /// </summary>
    private void SetDescriptionOffset(float offset)
    {
        m_TempVector = textOldRecord.gameObject.transform.localPosition;
        m_TempVector.y = offset;
        textOldRecord.gameObject.transform.localPosition = m_TempVector;
        
        m_TempVector = textNewRecord.gameObject.transform.localPosition;
        m_TempVector.y = -offset;
        textNewRecord.gameObject.transform.localPosition = m_TempVector;
    }
    
    public override void Enable()
    {
        stripeMaxLives.ShowStripe();

        base.Enable();
    }
    
    /// <summary>
    /// Hides first, then hands the kept score to the NewRecordPost popup.
    /// </summary>
    private void CreatePost()
    {
        Hide();
        Game.PopUpManager.NewRecordPost.SetStats(m_NewScore);
    }
    
    private void Continue()
    {
        // When Game.Instance.ShowLevelUp is true, the max-lives stripe is left showing.
        if(!Game.Instance.ShowLevelUp)
        {
            stripeMaxLives.HideStripe();
        }

        Hide();
    }
}
