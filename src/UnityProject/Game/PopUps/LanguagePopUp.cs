/*
 * Lets the player pick English or Chinese text; pressing the already selected language again
 * returns to Auto. Each button sets TextData.SelectedFont and starts ChangeLanguage. That
 * coroutine locks the menu, reloads font textures and reassigns fonts on every FontTypeSetter in
 * the scene. It then waits for TextVault to refresh the registered texts, updates the highlight
 * and perk names, saves the choice and unlocks the menu.
 */
using System.Collections;
using UnityEngine;

public class LanguagePopUp : PopUp
{
    [SerializeField]
    private MenuHub menuHub;
    [SerializeField]
    private ShipPerks shipPerks;
    
    [SerializeField]
    private GameObject iconEnglishEnabled;
    [SerializeField]
    private GameObject iconChineseEnabled;
    
    /*** Text: Content ***/
    [SerializeField]
    private tk2dTextMesh textLanguage;
    [SerializeField]
    private tk2dTextMesh textEnglish;
    [SerializeField]
    private tk2dTextMesh textChinese;

    public override void Init()
    {
        textLanguage.text = TextData.GetText("TID_LANGUAGE");
        textEnglish.text = TextData.GetText("TID_LANGUAGE_EN");
        textChinese.text = TextData.GetText("TID_LANGUAGE_CHS");

        TextVault.AddText("TID_LANGUAGE", textLanguage);
        TextVault.AddText("TID_LANGUAGE_EN", textEnglish);
        TextVault.AddText("TID_LANGUAGE_CHS", textChinese);
        
        SetHighlight();
        
        base.Init();
    }
    
    /// <summary>
    /// Both icons are hidden first, then only the one matching the selected font moves to the HUD
    /// layer; Auto leaves both hidden.
    /// </summary>
    private void SetHighlight()
    {
        iconEnglishEnabled.layer = LayerUtils.LAYER_ID_HIDDEN;
        iconChineseEnabled.layer = LayerUtils.LAYER_ID_HIDDEN;
        
        EFontData selectedFont = TextData.SelectedFont;
        
        switch(selectedFont)
        {
        case EFontData.EN:
            iconEnglishEnabled.layer = LayerUtils.LAYER_ID_HUD;
            break;
            
        case EFontData.CHS:
            iconChineseEnabled.layer = LayerUtils.LAYER_ID_HUD;
            break;
        }
    }
    
    //Called in Unity
    private void OnButtonEnglish()
    {
        if(TextData.SelectedFont == EFontData.EN)
        {
            TextData.SelectedFont = EFontData.Auto;
        }
        else
        {
            TextData.SelectedFont = EFontData.EN;
        }
        
        StartCoroutine("ChangeLanguage");
    }
    
    //Called in Unity
    private void OnButtonChinese()
    {
        if(TextData.SelectedFont == EFontData.CHS)
        {
            TextData.SelectedFont = EFontData.Auto;
        }
        else
        {
            TextData.SelectedFont = EFontData.CHS;
        }
        
        StartCoroutine("ChangeLanguage");
    }
    
    private IEnumerator ChangeLanguage()
    {
        // Swiping and buttons stay blocked until the last step, so no input lands while fonts and
        // texts are half updated.
        menuHub.SwipeLock = true;
        menuHub.SharedAssets.BlockButtons(true, true);
        menuHub.SharedAssets.ShowLoaderScoreBoard();

        yield return new WaitForFixedUpdate();
            
        //Load new font textures
        TextData.LoadTextures();
            
        //Assign new font to dynamic text
        FontTypeSetter[] textSetters = FindObjectsOfType (typeof(FontTypeSetter)) as FontTypeSetter[];
            
        for(int i = 0; i < textSetters.Length; i++)
        { 
            textSetters[i].SetFont();
        }
        
        // Runs only after LoadTextures and SetFont. It waits for the whole TextVault update before
        // the highlight and perk names change.
        yield return StartCoroutine(MonoBehaviourSingletonPersistent<TextVault>.Instance.UpdateText()); //Need to load textures before updating texts
        
        yield return new WaitForFixedUpdate();
            
        SetHighlight();
        
        shipPerks.SetNames();

        yield return new WaitForFixedUpdate();
        
        SaveManager.SaveLanguage();
        // PlayerPrefs.Save flushes pending PlayerPrefs changes to disk at once.
        PlayerPrefs.Save();
        
        yield return new WaitForFixedUpdate();
        
        menuHub.SharedAssets.HideLoaderScoreBoard();
        menuHub.SharedAssets.BlockButtons(false);
        menuHub.SwipeLock = false;
        
        yield return null;
    }
}
