/*
 * Runs the screen flow and the tile-matching play of a level. Each Open* method sets gameState,
 * switches panels and restarts DOTween animations by id. LateUpdate and RaycastCallback turn taps
 * on blocks into selections, which CheckBlocksSelected then resolves. A level loads through
 * LoadSelectedLevel: it places the level prefab, InitBlocks fills its BlockPoints with matching
 * pairs, the timer starts and the tiles are shuffled. The selectedWorld and selectedLevel prefs
 * are shared with LevelManager. allBlocks, blocksSelected and blockDeletedList are rebuilt on
 * every load and are read by shuffle, undo and the finish check.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using CyneVik.Utils;
using CyneVik.Mahjong;
using CyneVik.Ads;

/// <summary>
/// Set by the Open*, Restart, Resume and NextLevel methods. LateUpdate reads it: Escape acts only
/// in SelectLevel (back to the menu) and Playing (pause), and taps count only in Playing.
/// </summary>
public enum GameState
{
    MainMenu,
    SelectLevel,
    Playing,
    Finish,
    Pause,
    HowTo
}

public class GameplayManager : Singleton<GameplayManager>
{
    [HideInInspector]
    public GameState gameState;
    //======================================================
    public GameObject levelItemPrefab;
    /// <summary>
    /// layerBlock filters the tap raycast in LateUpdate, so only colliders on those layers can be
    /// picked.
    /// </summary>
    public LayerMask layerBlock, layerBlockFalling;
    public Material normalMaterial;
    public Material selectedMaterial, unhighlightMaterial;
    public GameObject[] blockPrefabs;

    //======================================================

    [Header("GUI")]
    public TimerStars timerStars;

    public GameObject mainMenuPanel, selecteLevelPanel;
    public GameObject inGamePanel, finishDialogPanel, pauseDialogPanel, howToPlayPanel;
    public RectTransform selectLevelContainer;
    public Transform levelContainer;


    [Header("Gui/game")]

    public GameObject shuffleButton;
    public GameObject undoButton, pauseButton;
    public ToggleSprites[] highlightUpdaters;
    public GameObject[] starsFinish;
    public Text timeLeftFinish;

    [Header("Rate us")]
    public GameObject rateUsButton;
    //======================================================
    BlockPoint[] spawnBlockPoints;
    /// <summary>
    /// Holds every block made for the current level, including matched ones, which stay in the list
    /// with OnBoard false; the finish check and the shuffle filter on OnBoard.
    /// </summary>
    private List<Block> allBlocks = new List<Block>();
    /// <summary>
    /// After each tap is handled this holds at most one block, because CheckBlocksSelected clears a
    /// matched pair and drops the older block of a mismatched one.
    /// </summary>
    private List<Block> blocksSelected = new List<Block>();
    /// <summary>
    /// A stack of matched pairs, one copied list per match; UndoAction pops the newest.
    /// </summary>
    private List<List<Block>> blockDeletedList = new List<List<Block>>();

    //======================================================
    public bool isHighlightingMode;
    private bool isShowingPanel;
    /// <summary>
    /// RaycastCallback ignores taps that land inside either of these rects.
    /// </summary>
    public RectTransform zoomIn, zoomOut;

    public float cameraFOV = 60;

    [Tooltip("Duration change scale after revive block")]
    public float durationTimeReviveBlock = 1;
    /// <summary>
    /// Added once per removed block, so a matched pair adds it twice: with the default 2, a match
    /// adds 4.
    /// </summary>
    public float addingTimePerDeleteBlocks = 2;
    /// <summary>
    /// Taken off the timer for each shuffle the player pays for; the shuffle at level load costs
    /// nothing.
    /// </summary>
    public float claimtTimePerShuffle = 5;
    /// <summary>
    /// OpenMainMenu shows the rate-us button once the completed-level count reaches this value,
    /// e.g. after the tenth completion with the default 10.
    /// </summary>
    public int countTotalCompleteRateUsVisible = 10;

    private void Start()
    {
        Application.targetFrameRate = 30;
        Camera.main.fieldOfView = cameraFOV;
        OpenMainMenu();
    }
    void LateUpdate()
    {

        if (Input.GetKeyUp(KeyCode.Escape))
        {
            switch (gameState)
            {
                case GameState.MainMenu:
                    break;
                case GameState.SelectLevel:
                    OpenMainMenu();
                    break;
                case GameState.Playing:
                    OpenPausePanel();
                    break;
            }
        }
        // Escape is handled before this return, so it works in every state; tap handling stops
        // here outside Playing, while the camera is zooming, or over UI.
        if (gameState != GameState.Playing ||
            CameraDragZoom.Instance.zoomActive ||
            Utils.IsClickUI()) return;

        if (Input.GetMouseButtonDown(0))
        {
            var ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            // The ray reaches at most 200 units and hits only layerBlock colliders.
            if (Physics.Raycast(ray, out hit, 200, layerBlock))
            {
                var lastClickBlock = hit.collider.GetComponent<Block>();
                // CanSelected is refreshed by UpdateCanSelectedStatus after every change to the
                // board. A blocked tile plays the error sound and shakes its neighbours instead of
                // being selected.
                if (lastClickBlock.CanSelected)
                {
                    // A second tap on a selected block deselects it and skips the match check.
                    if (blocksSelected.Contains(lastClickBlock))
                    {
                        lastClickBlock.SetSelected(false, isHighlightingMode);
                        blocksSelected.Remove(lastClickBlock);
                        SoundManager.Instance.PlayClickBlockSound();

                    }
                    else
                    {
                        lastClickBlock.SetSelected(true, isHighlightingMode);
                        blocksSelected.Add(lastClickBlock);
                        CheckBlocksSelected();
                    }
                }
                else
                {
                    SoundManager.Instance.PlayUnmovedClickSound();
                    lastClickBlock.ShakeNeighbors();
                }
            }
        }
    }

    public void OpenMainMenu()
    {
        // A quit is reported only when the menu is opened from the pause state; coming from the
        // finish dialog reports nothing.
        if (gameState.Equals(GameState.Pause)) GameAnalytics.OnLevelQuit();
        Time.timeScale = 1;
        gameState = GameState.MainMenu;
        // Removes the loaded level, so no blocks remain in the scene while in the menu.
        levelContainer.ClearChildTransforms();
        selecteLevelPanel.SetActive(false);
        pauseDialogPanel.SetActive(false);
        finishDialogPanel.SetActive(false);
        inGamePanel.SetActive(false);
        howToPlayPanel.SetActive(false);
        mainMenuPanel.SetActive(true);
        if (LevelManager.Instance.GetTotalCompletedLevels() >= countTotalCompleteRateUsVisible)
        {
            rateUsButton.SetActive(true);
            DOTween.Restart("RateUsIn");
        }
        else
        {
            rateUsButton.SetActive(false);
        }
        DOTween.Restart("RadialsIn");
        DOTween.Restart("RadialsRotate");
        DOTween.Restart("TitleIn");
        DOTween.Restart("WorldsIn");
        DOTween.Restart("MainMenuSoundsIn");
    }

    /// <summary>
    /// The world index is stored before InitLevelItems because that method reads it back from prefs
    /// to build the level list.
    /// </summary>
    public void OpenSelectLevelPanel(int difficult)
    {
        Time.timeScale = 1;
        gameState = GameState.SelectLevel;
        selecteLevelPanel.SetActive(true);
        // Uses the same condition as OpenMainMenu, so the out animation runs only when the button
        // was shown.
        if (LevelManager.Instance.GetTotalCompletedLevels() >= countTotalCompleteRateUsVisible)
            DOTween.Restart("RateUsOut");
            
        DOTween.Restart("RadialsOut");
        DOTween.Restart("TitleOut");
        DOTween.Restart("WorldsOut");
        DOTween.Restart("MainMenuSoundsOut");
        DOTween.Restart("SelectLevelSoundsIn");
        DOTween.Restart("LevelsIn");
        PlayerPrefsX.SetInt("selectedWorld", difficult);
        InitLevelItems();
        mainMenuPanel.SetActive(false);
        inGamePanel.SetActive(false);
        pauseDialogPanel.SetActive(false);
        finishDialogPanel.SetActive(false);
    }

    public void OpenInGamePanel()
    {
        Time.timeScale = 1;
        gameState = GameState.Playing;
        DOTween.Restart("LevelsOut");
        DOTween.Restart("SelectLevelSoundsOut");
        mainMenuPanel.SetActive(false);
        selecteLevelPanel.SetActive(false);
        pauseDialogPanel.SetActive(false);
        finishDialogPanel.SetActive(false);
        howToPlayPanel.SetActive(false);
        // The level is built before the in-game panel and its buttons are shown.
        LoadSelectedLevel();
        inGamePanel.SetActive(true);
        DOTween.Restart("LeftPanelIn");
        DOTween.Restart("RightPanelIn");
        ToggleVisibleInGameButton(true);
    }

    public void OpenPausePanel()
    {
        gameState = GameState.Pause;
        // Freezes time-scaled updates while the dialog is open; Resume, Restart, NextLevel and
        // OpenMainMenu all reset it to 1.
        Time.timeScale = 0;
        DOTween.Restart("LeftPanelOut");
        DOTween.Restart("RightPanelOut");
        ToggleVisibleInGameButton(false);
        finishDialogPanel.SetActive(false);
        howToPlayPanel.SetActive(false);
        pauseDialogPanel.SetActive(true);

    }
    
    /// <summary>
    /// Works like OpenPausePanel but sets HowTo, where Escape does nothing; ResumeGameButton closes
    /// this panel too.
    /// </summary>
    public void OpenHowToPlayPanel() {
        gameState = GameState.HowTo;
        Time.timeScale = 0;
        DOTween.Restart("LeftPanelOut");
        DOTween.Restart("RightPanelOut");
        ToggleVisibleInGameButton(false);
        finishDialogPanel.SetActive(false);
        pauseDialogPanel.SetActive(false);
        howToPlayPanel.SetActive(true);
    }

    /// <summary>
    /// Reached from CheckBlocksSelected once no block is on the board. It hides the first three
    /// star objects, then shows and replays the first countStar of them: for 2 stars, entries 0 and
    /// 1 are shown.
    /// </summary>
    public void OpenFinishPanel()
    {
        gameState = GameState.Finish;

        var selectedWorld = PlayerPrefsX.GetInt("selectedWorld", 0);
        var selectedLevel = PlayerPrefsX.GetInt("selectedLevel", 0);

        for (int i = 0; i < 3; i++)
        {
            starsFinish[i].SetActive(false);
        }

        var countStar = timerStars.GetCountStar();
        for (int i = 0; i < countStar; i++)
        {
            starsFinish[i].SetActive(true);
            starsFinish[i].GetComponent<DOTweenAnimation>().DORestart();
        }
        timeLeftFinish.text = timerStars.GetLeftTimeStr();

        var currentCountStarOnLevel = LevelManager.Instance.GetCountStars(selectedWorld, selectedLevel);
        // Stored stars only go up; a worse run never lowers the saved count.
        if (countStar > currentCountStarOnLevel) LevelManager.Instance.SetCountStars(selectedWorld, selectedLevel, countStar);
        // Unlocks the following level without changing the selection; NextLevelButton later calls
        // UnlockNextLevel(true) to move to it.
        LevelManager.Instance.UnlockNextLevel();
        LevelManager.Instance.IncreaseTotalCompletedLevels();

        DOTween.Restart("LeftPanelOut");
        DOTween.Restart("RightPanelOut");
        ToggleVisibleInGameButton(false);

        howToPlayPanel.SetActive(false);
        pauseDialogPanel.SetActive(false);
        finishDialogPanel.SetActive(true);
        GameAnalytics.OnLevelFinish(GameAnalytics.Data("stars", countStar));
        SoundManager.Instance.PlayFinishSound();
    }

    public void UndoButton()
    {
        StartCoroutine(UndoAction());
    }

    public void PauseButton()
    {
        OpenPausePanel();
    }

    /// <summary>
    /// Reloads the same selected level, which deals a new random layout and restarts the timer.
    /// </summary>
    public void RestartGame()
    {
        GameAnalytics.OnLevelRestart();
        Time.timeScale = 1;
        gameState = GameState.Playing;
        DOTween.Restart("LeftPanelIn");
        DOTween.Restart("RightPanelIn");
        ToggleVisibleInGameButton(true);
        pauseDialogPanel.SetActive(false);
        LoadSelectedLevel();
    }

    public void ResumeGameButton()
    {
        Time.timeScale = 1;
        pauseDialogPanel.SetActive(false);
        howToPlayPanel.SetActive(false);
        gameState = GameState.Playing;
        DOTween.Restart("LeftPanelIn");
        DOTween.Restart("RightPanelIn");
        ToggleVisibleInGameButton(true);

    }

    public void NextLevelButton()
    {

        Time.timeScale = 1;
        gameState = GameState.Playing;
        // Moves selectedLevel and selectedWorld forward before loading, so the last level of one
        // world loads level 0 of the next.
        LevelManager.Instance.UnlockNextLevel(true);
        pauseDialogPanel.SetActive(false);
        finishDialogPanel.SetActive(false);
        DOTween.Restart("LeftPanelIn");
        DOTween.Restart("RightPanelIn");
        ToggleVisibleInGameButton(true);
        LoadSelectedLevel();

    }

    /// <summary>
    /// Updates the materials of every block in allBlocks, matched ones included, then syncs the UI
    /// toggles to the new mode.
    /// </summary>
    public void ToggleHighlights(bool value)
    {
        isHighlightingMode = value;
        foreach (var blockItem in allBlocks)
        {
            blockItem.UpdateMaterialBlock(isHighlightingMode);
        }
        UpdateHighlightStatus();
    }

    /// <summary>
    /// Only tiles still on the board are dealt among their own points, so the layout keeps its
    /// shape. The initial shuffle from LoadSelectedLevel passes false, so it costs no time.
    /// </summary>
    public void ShuffleBlocks(bool spendTime = true)
    {
        if (spendTime)
        {
            GameAnalytics.OnLevelCustomEvent("shuffleBlocks");
        }

        // Any selection is dropped first, since the blocks are about to change places.
        foreach (var blockItem in blocksSelected)
        {
            blockItem.SetSelected(false, isHighlightingMode);
        }

        blocksSelected = new List<Block>();

        var blockPoints = new List<BlockPoint>();
        var blocks = new List<Block>();

        // The blocks and their points are collected in the same order, so the list of points stays
        // the set of occupied spots.
        foreach (var blockItem in allBlocks)
        {
            if (blockItem.OnBoard)
            {
                blocks.Add(blockItem);
                blockPoints.Add(blockItem.blockPoint);
            }
        }

        // Shuffled blocks are assigned to points by index, so each occupied point gets exactly one
        // block: blocks A at p1 and B at p2 may become B at p1 and A at p2.
        var shuffleBlock = blocks.ToArray().Shuffle().ToList();
        for (int i = 0; i < shuffleBlock.Count; i++)
        {
            shuffleBlock[i].transform.SetParent(blockPoints[i].transform, false);
            shuffleBlock[i].transform.localPosition = Vector3.zero;
            shuffleBlock[i].blockPoint = blockPoints[i];
        }
        blocksSelected = new List<Block>();

        // Selectability is recomputed only after every block has its new point.
        for (int i = 0; i < shuffleBlock.Count; i++)
        {
            shuffleBlock[i].UpdateCanSelectedStatus(isHighlightingMode);
        }
        if (spendTime)
        {
            timerStars.AddTime(-1 * claimtTimePerShuffle);
        }

    }

    public void RateUs()
    {
        // Opens the store page for this app's bundle identifier.
        Application.OpenURL("http://play.google.com/store/apps/details?id=" + Application.bundleIdentifier);
    }

    public void ExitGame()
    {
        Application.Quit();
    }

    /// <summary>
    /// A second tap entry point that receives a finished hit. It applies the same select/deselect
    /// rules as LateUpdate and ignores points over the zoom buttons and hits without a Block.
    /// </summary>
    public void RaycastCallback(RaycastHit hit)
    {
        if (gameState != GameState.Playing ||
            RectTransformUtility.RectangleContainsScreenPoint(zoomOut, Input.mousePosition)
            || RectTransformUtility.RectangleContainsScreenPoint(zoomIn, Input.mousePosition)) return;
        if (hit.collider != null && hit.collider.GetComponent<Block>())
        {
            var lastClickBlock = hit.collider.GetComponent<Block>();
            if (lastClickBlock.CanSelected)
            {
                if (blocksSelected.Contains(lastClickBlock))
                {
                    lastClickBlock.SetSelected(false, isHighlightingMode);
                    blocksSelected.Remove(lastClickBlock);
                    SoundManager.Instance.PlayClickBlockSound();
                }
                else
                {
                    lastClickBlock.SetSelected(true, isHighlightingMode);
                    blocksSelected.Add(lastClickBlock);
                    CheckBlocksSelected();
                }
            }
            else
            {
                SoundManager.Instance.PlayUnmovedClickSound();
                lastClickBlock.ShakeNeighbors();
            }
        }
    }

    public void UpdateHighlightStatus()
    {
        for (int i = 0; i < highlightUpdaters.Length; i++)
        {
            highlightUpdaters[i].Toggle(isHighlightingMode);
        }

    }

    public void LoadSelectedLevel()
    {
        SoundManager.Instance.PlayStartGameSound();
        // The level prefab must be in the scene before InitBlocks, which finds its BlockPoints
        // with FindObjectsOfType.
        levelContainer.ClearChildTransforms();
        var selectedWorld = PlayerPrefsX.GetInt("selectedWorld", 0);
        var selectedLevel = PlayerPrefsX.GetInt("selectedLevel", 0);
        // Every loaded level is started in analytics. The id packs world and level together, e.g.
        // world 2 and level 7 give 207. Levels 100 and above would run into the next world's ids.
        GameAnalytics.OnLevelStart(selectedWorld * 100 + selectedLevel);
        var levelBlockPrefab = Instantiate(LevelManager.Instance.GetLevelPrefab(selectedWorld, selectedLevel), Vector3.zero, Quaternion.identity);
        levelBlockPrefab.transform.SetParent(levelContainer, false);

        InitBlocks();
        timerStars.StartTimer();
        // InitBlocks places each pair on two consecutive points, and this free shuffle scatters
        // the pairs over the board.
        ShuffleBlocks(false);
        ToggleHighlights(true);
        AdManager.Instance.ShowFull();
    }

    /// <summary>
    /// Does nothing when no match has been made. Otherwise it revives the last matched pair, waits
    /// the revive duration, recomputes selectability for all blocks and clears any selection.
    /// </summary>
    IEnumerator UndoAction()
    {

        if (blockDeletedList.Count > 0)
        {
            var indexLastOperation = blockDeletedList.Count - 1;

            var blockData = blockDeletedList[indexLastOperation];
            foreach (var item in blockData)
            {
                item.ReviveBlock(isHighlightingMode, durationTimeReviveBlock);
            }
            blockDeletedList.RemoveAt(indexLastOperation);
            yield return new WaitForSeconds(durationTimeReviveBlock);
            for (int i = 0; i < allBlocks.Count; i++)
            {
                allBlocks[i].UpdateCanSelectedStatus(isHighlightingMode);
            }
            foreach (var block in blocksSelected)
            {
                block.SetSelected(false, isHighlightingMode);
            }
            blocksSelected.Clear();
        }
    }

    /// <summary>
    /// True when no block is on the board, which also holds for an empty allBlocks.
    /// </summary>
    private bool IsFinishLevel()
    {
        foreach (var block in allBlocks)
        {
            if (block.OnBoard) return false;
        }
        return true;
    }

    /// <summary>
    /// Resets all per-level lists and fills every BlockPoint with one block. With an odd number of
    /// points it logs an error and returns before placing any block or setting up the camera.
    /// </summary>
    void InitBlocks()
    {
        allBlocks = new List<Block>();
        blockDeletedList = new List<List<Block>>();
        blocksSelected = new List<Block>();
        spawnBlockPoints = FindObjectsOfType<BlockPoint>();
        if (spawnBlockPoints.Length % 2 != 0)
        {
            Debug.LogError("Block should be even count");
            return;
        }

        // The first countUniqPair pairs draw distinct prefabs from the pool without replacement,
        // and later pairs reuse one of those already drawn. For example, with 3 unique pairs and
        // 10 points, pairs 1 to 3 get three different prefabs and pairs 4 and 5 repeat any of
        // them. This needs at least countUniqPair prefabs.
        var countUniqPair = LevelManager.Instance.GetCountUniqPair();
        var arrayBlockSelected = new GameObject[countUniqPair];
        var selectedBlockCollection = blockPrefabs.ToList();
        var index = 0;

        for (int i = 0; i < spawnBlockPoints.Length; i += 2)
        {
            // Random.Range with int bounds excludes the upper bound, so the result is always a
            // valid index into the chosen list.
            var randomIndex = Random.Range(0, index < countUniqPair ? selectedBlockCollection.Count : arrayBlockSelected.Length);
            var blockSelected = index < countUniqPair ? selectedBlockCollection[randomIndex] : arrayBlockSelected[randomIndex];

            InstantiateBlock(blockSelected, spawnBlockPoints[i]);
            InstantiateBlock(blockSelected, spawnBlockPoints[i + 1]);
            if (index < countUniqPair) {
                selectedBlockCollection.RemoveAt(randomIndex);
                arrayBlockSelected[index] = blockSelected;
                index++;
            }
        }

        var worldIndex = PlayerPrefsX.GetInt("selectedWorld", 0);
        var levelIndex = PlayerPrefsX.GetInt("selectedLevel", 0);
        var defaultZoom = LevelManager.Instance.GetLevelDefaultZoom(worldIndex, levelIndex);


        // The camera is framed on all placed blocks using the level's default zoom.
        CameraDragZoom.Instance.InitCamera(allBlocks, defaultZoom);

        foreach (var block in allBlocks)
        {
            block.UpdateCanSelectedStatus(isHighlightingMode);
        }
    }
    /// <summary>
    /// Parents the new block to its point with local values kept, so it sits at the point's origin,
    /// marks it OnBoard and registers it in allBlocks.
    /// </summary>
    void InstantiateBlock(GameObject prefabBlock, BlockPoint spawnBlockPoint)
    {
        GameObject go = Instantiate(prefabBlock, Vector3.zero, Quaternion.identity);
        go.transform.SetParent(spawnBlockPoint.transform, false);
        var block = go.GetComponent<Block>();
        block.blockPoint = spawnBlockPoint;
        block.OnBoard = true;
        allBlocks.Add(block);
    }
    /// <summary>
    /// Builds one level item per level of the stored world, each told its world and level index.
    /// </summary>
    void InitLevelItems()
    {
        selectLevelContainer.ClearChildTransforms();
        var selectedWorld = PlayerPrefsX.GetInt("selectedWorld", 0);
        var countLevels = LevelManager.Instance.GetCountLevels(selectedWorld);
        for (int i = 0; i < countLevels; i++)
        {
            var go = Instantiate(levelItemPrefab, Vector3.zero, Quaternion.identity);
            go.transform.SetParent(selectLevelContainer, false);
            go.GetComponent<LevelItemPrefab>().UpdateInfo(selectedWorld, i);
        }
    }

    void ToggleVisibleInGameButton(bool active)
    {
        shuffleButton.SetActive(active);
        undoButton.SetActive(active);
        pauseButton.SetActive(active);
    }

    /// <summary>
    /// Called after a block is added to the selection. With one block it only plays a click; with
    /// two it resolves a match or a mismatch, then refreshes selectability for every block.
    /// </summary>
    void CheckBlocksSelected()
    {
        if (blocksSelected.Count == 2)
        {
            // A match needs equal typeBlock. Each removed block adds time and updates the camera.
            if (blocksSelected[0].typeBlock == blocksSelected[1].typeBlock)
            {
                foreach (var block in blocksSelected)
                {
                    block.DestroyBlock();
                    timerStars.AddTime(addingTimePerDeleteBlocks);
                    CameraDragZoom.Instance.UpdateCamera();

                }
                SoundManager.Instance.PlayDroppedBlockSound();
                // A copy is stored because the selection list is cleared right after; storing the
                // list itself would leave an empty undo entry.
                blockDeletedList.Add(new List<Block>(blocksSelected));
                blocksSelected.Clear();
                if (IsFinishLevel())
                {
                    OpenFinishPanel();
                }
            }
            else
            {
                // On a mismatch the older block is dropped and the newest tap stays selected.
                blocksSelected[0].SetSelected(false, isHighlightingMode);
                blocksSelected.RemoveAt(0);
                SoundManager.Instance.PlayClickBlockSound();
            }

            foreach (var block in allBlocks)
            {
                block.UpdateCanSelectedStatus(isHighlightingMode);
            }
        }
        else
        {
            SoundManager.Instance.PlayClickBlockSound();
        }
    }

}
