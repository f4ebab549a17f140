/*
 * On start, sets Tuner.PromoMode, waits for the black screen fade-out and one fixed update, then
 * loads the PromoInGame scene.
 */
using System.Collections;

public class PromoLauncher : UnityEngine.MonoBehaviour {

    private void Start() {
        this.StartCoroutine(FadeToGameWithTransition());
    }

    private IEnumerator FadeToGameWithTransition() {
        Tuner.PromoMode = true;

        yield return this.StartCoroutine(BlackScreenFader1.Fade(EFade.Out, true));
        yield return new UnityEngine.WaitForFixedUpdate();

        UnityEngine.Application.LoadLevel("PromoInGame");
    }
}
