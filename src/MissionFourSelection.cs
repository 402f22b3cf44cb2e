/*
 * Drives a ten-level selection screen whose unlock progress is saved under the "Tank4" key. Start
 * reads that count, clamps it and stores it in levelOpen. Update then unlocks that many buttons.
 * Each level button sets GlobalScripts.CurrLevelIndex, shows the loading panel and schedules the
 * "GamePlay" scene, while the back button returns four build indices.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MissionFourSelection : MonoBehaviour
{
    public GameObject loading;
    public GameObject back;
    public GameObject backBtn;

    public AudioClip buttonSound;
    public int levelOpen;
    public GameObject[] levelsContent;
   
    void Start()
    {
        Debug.Log("Open Truck1 Level: " + PlayerPrefs.GetInt("Tank4"));
        // GetInt returns 0 for a missing key, so a fresh save is raised to one unlocked level, and
        // a stored 12 would be capped to 10.
        if (PlayerPrefs.GetInt("Tank4") <= 0)
        {
            PlayerPrefs.SetInt("Tank4", 1);
        }
        if (PlayerPrefs.GetInt("Tank4") >= 10)
        {
            PlayerPrefs.SetInt("Tank4", 10);
        }
        levelOpen = PlayerPrefs.GetInt("Tank4");
    }
    void Update()
    {
        // levelsContent must hold at least levelOpen entries (up to 10) or indexing throws.
        // Because this runs every frame, a later change to levelOpen shows up immediately.
        for (int i = 0; i < levelOpen; i++)
        {
            levelsContent[i].transform.GetComponent<Button>().interactable = true;
            levelsContent[i].transform.GetChild(0).gameObject.SetActive(false);
        }
    }
    public void OnBtnBack()
    {
        GetComponent<AudioSource>().PlayOneShot(buttonSound);
        // Steps four scenes back in build order, e.g. from index 5 to index 1.
        Application.LoadLevel(Application.loadedLevel - 4);
    }
    public void OnBtnLevel1()
    {
        GetComponent<AudioSource>().PlayOneShot(buttonSound);
        // The scene load is delayed by Invoke, so the level index set on the next line is already
        // in place when GamePlay loads.
        OnLoading();
        // Button n maps to CurrLevelIndex 29 + n, so levels 1 to 10 become 30 to 39.
        GlobalScripts.CurrLevelIndex = 30;
    }
    public void OnBtnLevel2()
    {
        GetComponent<AudioSource>().PlayOneShot(buttonSound);
        OnLoading();
        GlobalScripts.CurrLevelIndex = 31;
    }
    public void OnBtnLevel3()
    {
        GetComponent<AudioSource>().PlayOneShot(buttonSound);
        OnLoading();
        GlobalScripts.CurrLevelIndex = 32;
    }
    public void OnBtnLevel4()
    {
        GetComponent<AudioSource>().PlayOneShot(buttonSound);
        OnLoading();
        GlobalScripts.CurrLevelIndex = 33;
    }
    public void OnBtnLevel5()
    {
        GetComponent<AudioSource>().PlayOneShot(buttonSound);
        OnLoading();
        GlobalScripts.CurrLevelIndex = 34;
    }
    public void OnBtnLevel6()
    {
        GetComponent<AudioSource>().PlayOneShot(buttonSound);
        OnLoading();
        GlobalScripts.CurrLevelIndex = 35;
    }
    public void OnBtnLevel7()
    {
        GetComponent<AudioSource>().PlayOneShot(buttonSound);
        OnLoading();
        GlobalScripts.CurrLevelIndex = 36;
    }
    public void OnBtnLevel8()
    {
        GetComponent<AudioSource>().PlayOneShot(buttonSound);
        OnLoading();
        GlobalScripts.CurrLevelIndex = 37;
    }
    public void OnBtnLevel9()
    {
        GetComponent<AudioSource>().PlayOneShot(buttonSound);
        OnLoading();
        GlobalScripts.CurrLevelIndex = 38;
    }
    public void OnBtnLevel10()
    {
        GetComponent<AudioSource>().PlayOneShot(buttonSound);
        OnLoading();
        GlobalScripts.CurrLevelIndex = 39;
    }
    public void OnLoading()
    {
        backBtn.gameObject.SetActive(false);
        back.SetActive(false);
        loading.gameObject.SetActive(true);
        // Invoke looks the method up by its string name, so renaming NextScene would stop the
        // load; the loading panel stays up for 10 seconds first.
        Invoke("NextScene", 10f);
       
    }
    public void NextScene()
    {
        SceneManager.LoadScene("GamePlay");
    }
}
