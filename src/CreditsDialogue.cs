/*
 * Credits dialog opened from the settings dialog. OnShowPressed stores the SettingsDialogue to
 * notify, activates the object and plays "Show". OnHidePressed notifies it, plays "Hide" and
 * deactivates the object once the clip ends. Start fills the version label from the application
 * version.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class CreditsDialogue : MonoBehaviour {

    public Text buildVersionCode;
    private SettingsDialogue callback;

    private bool isHiding;

    void Start () 
	{
        buildVersionCode.text = "VERSION: " + Application.version;
	}
	
	public void OnShowPressed(SettingsDialogue callback)
    {
        UISoundEffectController.instance.PlayButtonClick();
        this.callback = callback;
        gameObject.SetActive(true);
        GetComponent<Animator>().Play("Show");
    }

    //on close
    public void OnHidePressed()
    {
        // isHiding blocks repeated close presses until the hide coroutine finishes and clears it.
        if (isHiding)
        {
            return;
        }

        isHiding = true;

        UISoundEffectController.instance.PlayButtonClick();
        StartCoroutine(DisableDelay());
    }

    private IEnumerator DisableDelay()
    {
        callback.OnCreditsClosed();

        GetComponent<Animator>().Play("Hide");

        // "Hide" starts at the animator's next update; its clip is read and waited for after that.
        yield return null;
        yield return new WaitForSeconds(GetComponent<Animator>().GetCurrentAnimatorClipInfo(0)[0].clip.length);
        gameObject.SetActive(false);
        
        isHiding = false;
    }
}
