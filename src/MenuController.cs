/*
 * Runs the level-select menu. Awake builds a strip of GridLayoutGroup blocks under Levels, each
 * holding CountInGroup buttons, sizes the strip, wires every button to LoadLevel and then unlocks
 * buttons through OpenLevels. Swipe shifts the strip by one cell and switches the forward and back
 * buttons at its ends. LoadLevel hides the menus and runs a fixed progress animation while the
 * Game scene loads in the background. ClearData and OpenAllLevels reset or unlock all progress.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class MenuController : MonoBehaviour
{
    public Sprite lvl_opened;
    public Sprite lvl_completed; 
    public Sprite lvl_close;
    
    public RectTransform Levels;
    public RectTransform Scroll;
    public LvlButton PrefabBtn;
    public GridLayoutGroup PrefabBlock;

    public List<LvlButton> lvl_buttons;

    public Button Forw;
    public Button Prew;
    [SerializeField] private bool openAllLevels = false;

    float Spacing;

    public GameObject Loading;
    public GameObject MainMenu;
    public GameObject LevelsContainer;
    public Slider ProgressBar;

    //Carousel SETTINGS
    [Header("CountLevels = StaticData.Maxlevel")]
    public int CountLevels;

    public int CountInGroup = 15;

    GridLayoutGroup GLG_Block;

    void Awake()
    {
        StaticData.Init();        
        // Any count set in the inspector is overwritten here.
        CountLevels = StaticData.MaxLevel;

        Forw.interactable = true;
        Prew.interactable = false;

        lvl_buttons = new List<LvlButton>();

        GLG_Block = Instantiate(PrefabBlock);
        GLG_Block.transform.SetParent(Levels);

        GLG_Block.transform.localScale = Vector3.one;
        GLG_Block.name = "Block_1";

        Vector2 vSize = Levels.sizeDelta;
        GridLayoutGroup glg = Levels.GetComponent<GridLayoutGroup>();
        
        Spacing = glg.spacing.x;

        // Padding is an int, so spacing is truncated and then halved with integer division: a
        // spacing of 25.6 gives 25 / 2 = 12.
        glg.padding.left = (int)Spacing / 2;
        glg.padding.right = (int)Spacing / 2;

        // The width is one block's width times the number of full blocks. The integer division
        // drops a partial block, so 40 levels in groups of 15 count as 2 blocks.
        vSize.x = (GLG_Block.cellSize.x * GLG_Block.constraintCount + Spacing / 2) * (CountLevels / CountInGroup);
        
        Levels.sizeDelta = vSize;

        Vector2 startPos = Levels.anchoredPosition;
        startPos.x = vSize.x / 2;

        Scroll.anchoredPosition = startPos;
        int iCounterOfBlock = 1;

        // Buttons are numbered from 1, so lvl_buttons[i - 1] holds level i.
        for (int i = 1; i <= CountLevels; i++)
        {
            LvlButton button = Instantiate(PrefabBtn);            

            button.transform.SetParent(GLG_Block.transform);
            button.transform.localScale = Vector3.one;
            
            button.Set(i, LoadLevel);

            lvl_buttons.Add(button);

            // After every CountInGroup buttons a new block starts.
            if (i % CountInGroup == 0)
            {
                iCounterOfBlock++;

                // The loop stops when a sixth block would start, so at most 5 * CountInGroup
                // buttons are created (75 by default).
                if(iCounterOfBlock == 6)
                {
                    break;
                }

                GLG_Block = Instantiate(PrefabBlock);
                GLG_Block.transform.SetParent(Levels);
                GLG_Block.transform.localScale = Vector3.one;
                GLG_Block.name = "Block_" + iCounterOfBlock;
            }                        
        }

        startPos = Levels.anchoredPosition;
        // Shifts the strip right by 2.5 cells, each counted with half the spacing.
        startPos.x += (glg.cellSize.x + (glg.spacing.x / 2)) * 2.5f;
        Levels.anchoredPosition = startPos;

        OpenLevels();
    }

    public void Swipe(int dir)
    {
        Vector2 position = Levels.anchoredPosition;

        float cellSize = Levels.GetComponent<GridLayoutGroup>().cellSize.x;
        cellSize += Levels.GetComponent<GridLayoutGroup>().spacing.x;

        // For example, a cell of 200 with spacing 20, 45 levels, 15 per group and left padding 10
        // give 220 * 45 / 15 / 2 - 25 = 305.
        double fullSize = cellSize * CountLevels / CountInGroup / 2 - Levels.GetComponent<GridLayoutGroup>().padding.left * 2.5;
        Debug.Log("Full size: " + fullSize);

        float moveDelta = cellSize;

        Debug.Log( moveDelta );

        // A positive dir moves the strip left, toward later levels.
        position.x -= dir * moveDelta;

        Levels.anchoredPosition = position;


        // At or past -fullSize only Prew is enabled, at or past +fullSize only Forw is enabled,
        // and in between both are enabled.
        if (position.x <= -fullSize)
        {
            //Right

            Forw.interactable = false;
            Prew.interactable = true;
        }

        if (position.x >= fullSize)
        {
            Forw.interactable = true;
            Prew.interactable = false;
        }

        if (position.x > -fullSize && position.x < fullSize)
        {
            Forw.interactable = true;
            Prew.interactable = true;
        }
    }

    public void OpenLevels()
    {
        int countLevelsToOpen = 0;
        if (openAllLevels)
        {
            countLevelsToOpen = CountLevels;
        }
        else
        {
            countLevelsToOpen = StaticData.HigestLevel;
        }

        // Every level up to the count is unlocked and marked with the completed sprite.
        for (int i = 0; i < countLevelsToOpen; i++)
        {
            lvl_buttons[i].lvlText.text = (i + 1).ToString();
            lvl_buttons[i].btn.interactable = true;
            lvl_buttons[i].GetComponent<Image>().sprite = lvl_completed;
            lvl_buttons[i].imageLock.gameObject.SetActive(false);
        }

        // HigestLevel is 1-based, and its button then gets the opened sprite, which overrides the
        // completed sprite set above.
        if (StaticData.HigestLevel != 0)
        {
            lvl_buttons[StaticData.HigestLevel - 1].btn.interactable = true;
            lvl_buttons[StaticData.HigestLevel - 1].GetComponent<Image>().sprite = lvl_opened;        
        }
    }

    public void StopRect()
    {
        StartCoroutine(cr_StopRect());
    }

    IEnumerator cr_StopRect()
    {
        yield return new WaitForSeconds(5);
        // The strip switches to clamped scrolling five seconds after StopRect is called.
        LevelsContainer.GetComponent<ScrollRect>().movementType = ScrollRect.MovementType.Clamped;
    }

    public void OpenAllLevels()
    {
         
        // Both mission and highest level are set to the last level, so every button below is
        // unlocked.
        StaticData.MissionLevel = CountLevels;
        StaticData.HigestLevel = CountLevels;
        
        for (int j = 0; j < CountLevels; j++)
        {
            lvl_buttons[j].lvlText.text = (j + 1).ToString();
            lvl_buttons[j].btn.interactable = true;
            lvl_buttons[j].GetComponent<Image>().sprite = lvl_completed;
            lvl_buttons[j].imageLock.gameObject.SetActive(false);
        }

        if (StaticData.MissionLevel != 0)
        {
            lvl_buttons[StaticData.MissionLevel - 1].btn.interactable = true;
            lvl_buttons[StaticData.MissionLevel - 1].GetComponent<Image>().sprite = lvl_opened;
        }
    }

    public void LoadSurvive()
    {
        StaticData.MissionLevel = 0;
        LoadLevel();
    }

    public void LoadLevel()
    {
        MainMenu.SetActive(false);
        LevelsContainer.SetActive(false);
        Loading.SetActive(true);
        StartCoroutine(cr_LoadLevel());
    }

    private IEnumerator cr_LoadLevel()
    {
        AsyncOperation ao = SceneManager.LoadSceneAsync("Game");
        ao.allowSceneActivation = false;

        // fixedDeltaTime is a fixed step added once per frame, so this takes a set number of
        // frames: a step of 0.02 takes 150 frames, whatever the real frame time.
        float time = 3f;
        float timeCounter = 0f;

        while(timeCounter < time)
        {
            timeCounter += Time.fixedDeltaTime;
            ProgressBar.value = timeCounter / time;
            yield return null;
        }

        ProgressBar.value = 1;

        // A held load stops at progress 0.9 and is not done until it is allowed to activate.
        while (ao.progress < 0.9f)
        {
            yield return null;
        }

        ao.allowSceneActivation = true;

        yield return null;
    }

    [ContextMenu("Clear")]
    public void ClearData()
    {
        // MissionLevel 0 skips the opened-sprite block below. After PlayerPrefs is cleared,
        // OpenLevels reopens buttons up to HigestLevel, which is now 1, so only the first button
        // is unlocked.
        StaticData.MissionLevel = 0;
        StaticData.HigestLevel = 1;
        for (int j = 0; j < CountLevels; j++)
        {
            lvl_buttons[j].lvlText.text = string.Empty;
            lvl_buttons[j].btn.interactable = false;
            lvl_buttons[j].GetComponent<Image>().sprite = lvl_close;
            lvl_buttons[j].imageLock.gameObject.SetActive(true);
            
        }

        if (StaticData.MissionLevel != 0)
        {
            lvl_buttons[StaticData.MissionLevel - 1].btn.interactable = true;
            lvl_buttons[StaticData.MissionLevel - 1].GetComponent<Image>().sprite = lvl_opened;
        }

        PlayerPrefs.DeleteAll();

        OpenLevels();
    }

    void Update()
    {
        // Pressing Escape quits the application.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Quit();
        }
    }

    public void Quit()
    {
        Application.Quit();
    }
}
