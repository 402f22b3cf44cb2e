/*
 * Runs the main menu buttons, and every handler first plays buttonSound through this object's
 * AudioSource. Play and Continue move to the next scene in build order, while FeedBack and
 * moreapps hand off to AGameUtils links. Exit swaps the menu buttons for the exit dialog and
 * requests an ad. ButtonNo reverses that swap and reloads the banner, and ButtonYes quits.
 */
using UnityEngine;

public class MainMenu_GC02 : MonoBehaviour
{
    public GameObject dialogexit;
    public GameObject play;
    public GameObject feedback;
    public GameObject exitbt;
    public static  bool mainmenufirst = true;
    public static  bool adsalternative = true;
    public static bool ads;
    public AudioClip buttonSound;
    bool Exitadd;

    void Awake()
    {
      
    }

    public void Play()
    {
        GetComponent<AudioSource>().PlayOneShot(buttonSound);
        // Loads the scene whose build index follows the current one, e.g. from index 0 to 1;
        // Continue does the same.
        Application.LoadLevel(Application.loadedLevel + 1);
    }
    public void Continue()
    {
        GetComponent<AudioSource>().PlayOneShot(buttonSound);
        Application.LoadLevel(Application.loadedLevel + 1);
    }
    public void FeedBack()
    {
        GetComponent<AudioSource>().PlayOneShot(buttonSound);
        AGameUtils.rateUsLink();

    }

    public void Exit()
    {
        GetComponent<AudioSource>().PlayOneShot(buttonSound);
        // The dialog and the three menu buttons are toggled as one set, and ButtonNo restores
        // exactly these four states.
        dialogexit.SetActive(true);
        play.SetActive(false);
        feedback.SetActive(false);
        exitbt.SetActive(false);
        AdCalling.showAd("exit");
    }
    public void ButtonYes()
    {
        GetComponent<AudioSource>().PlayOneShot(buttonSound);
        Application.Quit();

    }
  
    public void moreapps()
    {
       
        GetComponent<AudioSource>().PlayOneShot(buttonSound);
        AGameUtils.moreAppsLink();

    }
 

    public void ButtonNo()
    {
        
        // The big banner is hidden before the menu returns, and a fresh banner ad is requested
        // once the dialog closes.
        AdCallingHelper.AdCallingHelper_ins.HideBigBanner();
        GetComponent<AudioSource>().PlayOneShot(buttonSound);
        dialogexit.SetActive(false);
        play.SetActive(true);
        feedback.SetActive(true);
        AdsMainManagerController.instance.Load_Banner_Ad();
        exitbt.SetActive(true);

       

    }

    // Use this for initialization
    void Start()
    {
        Exitadd = false;
       
    }
}
