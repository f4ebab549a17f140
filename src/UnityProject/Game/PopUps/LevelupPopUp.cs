/*
 * Celebrates a level-up. Show restarts the fireworks and plays level-up music. SetStats marks the
 * popup as opening and starts UpdateStats, which can refill lives and sums the orb and cube
 * rewards of every level gained. It shows those rewards, adds them to the save and writes
 * PlayerPrefs before clearing m_Opening. Continue hides the max-lives stripe and the popup.
 */
using System.Collections;
using UnityEngine;

public class LevelupPopUp : PopUp
{
    [SerializeField]
    private TextStripe stripeMaxLives;

    /*** Text: Content ***/
    [SerializeField]
    private tk2dTextMesh textTitle;
    [SerializeField]
    private tk2dTextMesh textLevel;
    [SerializeField]
    private tk2dTextMesh textOrbs;
    [SerializeField]
    private tk2dTextMesh textCubes;
    [SerializeField]
    private tk2dTextMesh textContinue;

    [SerializeField]
    private GameObject iconLevel;
    [SerializeField]
    private GameObject iconOrbs;
    [SerializeField]
    private GameObject iconCubes;
    
    private bool m_IsStatsReady;

    public override void Init()
    {
        textTitle.text = TextData.GetText("TID_LEVEL_UP");
        textContinue.text = TextData.GetText("TID_CONTINUE");
        
        TextVault.AddText("TID_LEVEL_UP", textTitle);
        TextVault.AddText("TID_CONTINUE", textContinue);
        
        stripeMaxLives.Prepare();
        
        base.Init();
    }
    
    public override void Show()
    {
        Game.Fireworks.Stop();
        Game.Fireworks.Activate(15, 0.075f, 0.6f, true);
        
        Game.SoundManager.PlayMusicLevelUp();
        
        base.Show();
    }

    public void SetStats(bool checkLives)
    {
        SetOpening();
        StartCoroutine(UpdateStats(checkLives));
    }
    
    /// <summary>
    /// checkLives decides whether lives may be refilled; the refill happens only when lives are
    /// below max.
    /// </summary>
    private IEnumerator UpdateStats(bool checkLives)
    {
        if(checkLives && SaveManager.PlayerLives < SaveManager.PlayerLivesMax)
        {
            SaveManager.RefillAllLives();
        }
        
        yield return new WaitForFixedUpdate();
        
        int orbs = 0;
        int cubes = 0;
        
        // Example: OldPlayerLevel 4 and PlayerLevel 6 sum the rewards of levels 5 and 6. When no
        // level was gained, the loop does not run and both lines show +0.
        int startLevel = SaveManager.OldPlayerLevel + 1;
        int endLevel = SaveManager.PlayerLevel;
                
        for(int i = startLevel; i <= endLevel; i++)
        {
            orbs += ExperienceData.GetLevelUpOrbs(i);
            cubes += ExperienceData.GetLevelUpCubes(i);
        }
        
		yield return new WaitForFixedUpdate();
        
        textLevel.text = SaveManager.PlayerLevel.ToString();
        
		yield return new WaitForFixedUpdate();
        
        textOrbs.text = "+" + orbs.ToString();
        
		yield return new WaitForFixedUpdate();

        textCubes.text = "+" + cubes.ToString();
        
        yield return new WaitForFixedUpdate();
        
        // Rewards are added only after they are displayed, then saved and flushed with
        // PlayerPrefs.Save.
        SaveManager.AddOrbs(orbs);
        SaveManager.AddCubes(cubes);
        SaveManager.SaveCurrency();
        
        PlayerPrefs.Save();
        
        m_Opening = false;
    }

    public override void Enable()
    {
        // The stripe is shown only when it is not already showing.
        if(!stripeMaxLives.IsShowing())
        {
            stripeMaxLives.ShowStripe();
        }
        
        base.Enable();
    }
    
    private void Continue()
    {
        stripeMaxLives.HideStripe();
        
        Hide();
    }
}
