/*
 * Controls the game scene and exposes itself through the static Instance. Awake initializes
 * StaticData, the pool, spawner, player, allies and tasks in order, then subscribes the kill
 * reward and mission completion handlers. It shows the tutorial unless PlayerPrefs marks it as
 * completed. Completing the task waits winDelay seconds, unlocks the next level, shows the win
 * screen and saves the reward. Pause and Play switch the time scale and the mobile stick, and the
 * remaining methods reload or change scenes.
 */
using UnityEngine;
using System.Collections;
using UnityStandardAssets.CrossPlatformInput;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MainConroller : MonoBehaviour
{
    public static MainConroller Instance;
    public MobileControlRig MCR;
    public PlayerController player;
    public MonoPull pull;    
    public BotController spawn_controller;    
    public TaskController task_controller;
    public AllyController ally_controller;
    public PopupInfo popup;
    public Text gold;
    public GameObject tutorialObj;
	public WinScreen win_screen;

    public GameObject lose_screen;
    public Transform Loading;
    public Slider ProgressBar;

    public int winDelay;

    void Awake()
    {
        UnityEngine.Profiling.Profiler.maxNumberOfSamplesPerFrame = -1;

        Instance = this;
        // StaticData.Init runs before task_controller.SetTask, which reads
        // StaticData.MissionLevel.
        StaticData.Init();
        pull.Init();
        spawn_controller.Init();
        spawn_controller.OnDeath += RewardForKill;
        player.Init();        
        ally_controller.Init();                
        task_controller.Init();
        task_controller.SetTask(StaticData.MissionLevel);
        task_controller.OnComplete += () => { StartCoroutine(CR_COMPLETE_MISSION()); };
        gold.text = StaticData.GoldCurrent.ToString();

        var tutorialCompleted = PlayerPrefs.GetInt("TutorialCompleted", 0);
        if (tutorialCompleted == 0)
        {
            tutorialObj.GetComponent<TutorialController>().Show();
        }                
    }

    void Start()
    {
        // Mission level 0 is the mode chosen by MenuController.LoadSurvive.
        GMHZ_Show.Instance.show_on_timer = StaticData.MissionLevel == 0;
    }

    IEnumerator CR_COMPLETE_MISSION()
    {
        // WaitForSeconds counts scaled time, so a pause during the delay also holds back the win
        // screen.
        yield return new WaitForSeconds(winDelay);


        if(StaticData.MissionLevel == 3 || StaticData.MissionLevel == 5 || StaticData.MissionLevel == 7)
        {
            AppAdvisory.VSRATE.RateUsManager.ShowRateUsMessage();
        }

        // Finishing the highest unlocked level unlocks the next, capped at the last level.
        if(StaticData.MissionLevel == StaticData.HigestLevel && StaticData.MissionLevel < StaticData.MaxLevel)
        {
            StaticData.HigestLevel++;
        }

        // The reward is shown and added after the unlock, so the single Save below stores both.
        win_screen.Show(task_controller.Current_task.reward);
        player.SoundStepOff();
        StaticData.AddGold(task_controller.Current_task.reward);
        StaticData.Save();
        GMHZ_Show.Instance.ShowNow();
    }


    void RewardForKill(NPCBehaviour sender)
    {
        // The level is read before the gold is added, so a rise in PlayerLevel caused by AddGold
        // shows up in the comparison.
        var Level = StaticData.PlayerLevel;
        StaticData.AddGold(sender.reward);
        if (StaticData.PlayerLevel > Level)
        { 
            popup.Show("Level UP!");

            if(StaticData.MissionLevel == 0)
            {
                GMHZ_Show.Instance.ShowNow();
            }
        }


        Sounder.Instance.Play("event");
        gold.text = StaticData.GoldCurrent.ToString();        
        var infoPopup = pull.Pop("Popup").GetComponent<InGamePopup>();
        infoPopup.Show(player.transform.position, Color.yellow, "+" + sender.reward.ToString());        
        // Moves the popup 4 units up and 8 forward in the player's local space, so it appears in
        // front of the player.
        infoPopup.transform.Translate(0, 4, 8, player.transform);        
    }

    public void Pause ()
    {
        MCR.Show(false);
        // A time scale of 0 freezes Time.deltaTime-driven movement and scaled WaitForSeconds
        // coroutines until Play restores 1.
        Time.timeScale = 0;        
    }

    public void Play(bool showStick = true)
    {
        if (showStick)
        {
            MCR.Show(true);
        }
        Time.timeScale = 1;        
    }

    public void Restart()
    {
        Play();
        Application.LoadLevel("game");
    }

    public void Menu()
    {
        Play();
        Application.LoadLevel("menu");
    }

    public void NextLevel()
    {
        // The stick stays hidden, since a loading screen follows.
        Play(false);
        StaticData.MissionLevel++;
        StaticData.Save();
        LoadLevel();
    }

    public void LoadLevel()
    {
        Loading.gameObject.SetActive(true);
        StartCoroutine(cr_LoadLevel());
    }

    private IEnumerator cr_LoadLevel()
    {
        AsyncOperation ao = SceneManager.LoadSceneAsync("Game");
        // Holding activation lets the bar reach 1 and the half-second wait finish before the scene
        // switches.
        ao.allowSceneActivation = false;

        // A held load stops at progress 0.9 and is not done until it is allowed to activate.
        while (ao.progress < 0.9f)
        {
            ProgressBar.value = ao.progress;
            yield return null;
        }

        ProgressBar.value = 1;

        //prevent fast background change
        yield return new WaitForSeconds(.5f);

        ao.allowSceneActivation = true;

        yield return null;
    }

    [ContextMenu("LoadHigest")]
    public void LoadLast()
    {
        // This context-menu helper jumps straight to the highest unlocked level.
        StaticData.MissionLevel = StaticData.HigestLevel;
        Application.LoadLevel("game");
    }

    [ContextMenu("Clear")]
    public void ClearData()
    {        
        PlayerPrefs.DeleteAll();
    }
}
