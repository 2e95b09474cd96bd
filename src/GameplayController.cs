/*
 * Runs the game's stage sequence for one scene. Start initializes the terrain and plays an intro
 * that fades in from black and shows a movement hint until the player moves. SwitchToMain plays
 * intro and instruction text, shorter when a save exists, before handing control to the player.
 * GotMcGuffin lowers pillars, and the last one moves to Main2, whose ending text leads into the
 * win outro; SwitchToEpilogue finishes that ending. A death instead plays a cutscene that places a
 * flower and gravestone. Both endings save through SaveController and reload the "ymana-small"
 * level, and other scripts reach this controller through the static instance set in Awake.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class GameplayController : MonoBehaviour
{
    public enum GameStage
    {
        Default,
        Intro,
        Main,
        Main2,
        Epilogue,
        OutroAlive,
        OutroDead
    }
    public bool showHealthBar = true;
    public GameObject player;
    public Animator playerAnimator;
    public Camera cutCamera;
    public Texture healthBarTexture;
    /// <summary>
    /// Each entry needs a Pillar on itself or a child, because MoveAllPillars looks one up;
    /// DeactivatePillars hides every entry.
    /// </summary>
    public GameObject[] mcGuffins;
    public float maxPillarLightRange;
    public float minPillarLightRange;
    public GameObject ymanaFlower;
    public GameObject ymanaParentJoint;
    public GameObject ymanaPillar;
    public GameObject ymanaCamera;
    public GameMenu gameMenu;
    public GameObject deathFlower;
    public GameObject graveStone;
    [HideInInspector]
    public List<GameObject> graveStones = new List<GameObject>();
    private Rect healthBarTexRect;
    private GUIStyle style;
    private PlayerScript playerScript;

    /// <summary>
    /// Remaining pickups. GotMcGuffin checks it before decrementing, so with 3 the third call
    /// switches to Main2 and leaves it at 0.
    /// </summary>
    public int numberOfMcguffins;
    public float endCutsceneWarmupTime;
    public float cameraDampTime;
    private float timer = 0;

    private bool playingEnding = false;
    /// <summary>
    /// Set once Main begins; it gates the low-energy hint in Update and the flower, gravestone and
    /// save on death.
    /// </summary>
    private bool startedMain = false;

    [HideInInspector]
    public bool isPlaying = true;
    public GameStage gameStage = GameStage.Intro;

    /// <summary>
    /// Assigned in Awake; if more than one controller wakes, the last one to do so is kept.
    /// </summary>
    public static GameplayController instance
    {
        get;
        private set;
    }

    /// <summary>
    /// The grave and flower positions are recorded by the death cutscene so EndGame can save them
    /// after the scene has been left.
    /// </summary>
    private Vector3 tempGravePos;
    private Vector3 tempFlowerPos;
    private Vector3 tempCameraPos;
    private Quaternion tempCameraRot;

    /// <summary>
    /// Keeps the low-energy hint from repeating; it is never reset, so the hint plays at most once
    /// per scene load.
    /// </summary>
    private bool warnedHealth = false;
    /// <summary>
    /// playerScript is cached here because Start, Update and every stage method use it. The bar
    /// rect sits 300 pixels from the right edge with width energy/6 × 300, so energy 3 gives 150
    /// pixels.
    /// </summary>
    void Awake()
    {
        instance = this;
        playerScript = player.GetComponent<PlayerScript>();
        style = new GUIStyle();
        style.fontSize = 14;
        healthBarTexRect = new Rect(Screen.width - 300, 25, playerScript.getEnergy()/6 * 300, 40);
    }

    /// <summary>
    /// Start runs after every Awake, so TerrainManager.instance and the other singletons exist
    /// before the intro uses them.
    /// </summary>
    void Start()
    {
        TerrainManager.instance.Initialize();
        SwitchToIntro();
    }

    void OnGUI()
    {
    }

    /// <summary>
    /// With numberOfMcguffins at 1 the check passes before the decrement, so the final pickup both
    /// lowers its pillar and starts Main2.
    /// </summary>
    public void GotMcGuffin(GameObject mcguffin)
    {
        LowerPillar(mcguffin);
        if (numberOfMcguffins <= 1)
        {
            SwitchToMain2();
        }
        numberOfMcguffins--;
    }

    public string[] introLines;
    public string[] flowerHintLines;
    public string[] instructionsLines;
    public string[] endingLines;
    public string[] endingLines2;
    /// <summary>
    /// Lights and enables the central pillar and stops gravestone selection, then plays
    /// endingLines; only when that text ends does SwitchToOutro run with its default alive = true.
    /// </summary>
    private void SwitchToMain2()
    {
        gameStage = GameStage.Main2;
        ymanaPillar.GetComponent<Selectable>().selectable = true;
        ymanaPillar.GetComponent<Pillar>().TurnExtraLight(true);

        foreach (GameObject g in graveStones)
        {
            g.GetComponent<Selectable>().DisableSelection();
        }
        TextOverlay.instance.PlayText(endingLines, () =>
        {
            SwitchToOutro();
        });
    }

    public void MoveAllPillars(bool up, float time)
    {
        foreach (GameObject mcGuffin in mcGuffins)
        {
            Pillar pillar = mcGuffin.GetComponentInChildren<Pillar>();
            if (up)
            {
                pillar.StartMoveUp(time);
            } else
            {
                pillar.StartMoveDown(time);
            }
        }
    }

    /// <summary>
    /// Without hard the central pillar stays active and only shows its split state; with hard it is
    /// hidden too.
    /// </summary>
    public void DeactivatePillars(bool hard = false)
    {
        foreach (GameObject mcGuffin in mcGuffins)
        {
            mcGuffin.SetActive(false);
        }
        ymanaPillar.GetComponent<IntroStone>().ShowSplitOnly();
        if (hard)
        {
            ymanaPillar.SetActive(false);
        }
    }

    /// <summary>
    /// Passes -1 as the duration, unlike MoveAllPillars, which takes its time from the caller.
    /// </summary>
    public void LowerPillar(GameObject p)
    {
        p.GetComponent<Pillar>().StartMoveDown(-1);
    }

    /// <summary>
    /// Time scale is restored first so the intro's deltaTime-based fades run at normal speed.
    /// </summary>
    public void SwitchToIntro()
    {
        Debug.Log("switching to intro");
        if (Time.timeScale != 1) { Time.timeScale = 1; }
        gameStage = GameStage.Intro;
        playerScript.Initialize();
        AudioSwitcher.instance.PlayAmbientSound();
        PlayIntro();
    }
    /// <summary>
    /// Input, mouse look and head follow are locked and darkness set to 1 before the coroutine
    /// starts, so nothing shows or moves until the fade-in.
    /// </summary>
    private void PlayIntro()
    {
        playerScript.Initialize();
        playerScript.toggleCameraHeadFollow(false);
        playerScript.EnableControls(false);
        playerScript.toggleMouseLook(false);
        DisplayController.instance.setCameraVignettingDarkness(1);
        TerrainManager.instance.EnableTerrainUpdate(true);
        StartCoroutine(PlayIntroCoro());
    }

    /// <summary>
    /// Darkness runs from 1 to 0 over two seconds (0.5 at one second). The hint is re-shown once a
    /// second until the player moves, then cleared.
    /// </summary>
    private IEnumerator PlayIntroCoro()
    {
        float timer = 0;
        while (timer < 2f)
        {
            DisplayController.instance.setCameraVignettingDarkness(1 - (timer / 2f));
            timer += Time.deltaTime;
            yield return null;
        }
        DisplayController.instance.setCameraVignettingDarkness(0);
        playerScript.EnableControls(true);
        playerScript.toggleMouseLook(true);
        EffectsController.instance.FadeSandstorm(false, 6f);

        while (!playerScript.isMoving())
        {
            TextOverlay.instance.ShowHint(true, "WASD + mouse");
            yield return new WaitForSeconds(1);
        }
        TextOverlay.instance.ShowHint(false, string.Empty);
    }

    private void PlayIntro2()
    {
    }

    private IEnumerator PlayIntro2Coro()
    {
        yield return new WaitForSeconds(1);
        TextOverlay.instance.PlayText(flowerHintLines);
    }

    /// <summary>
    /// Controls stay locked and the player immortal while text plays; a saved game skips introLines
    /// and goes straight to the instructions.
    /// </summary>
    public void SwitchToMain()
    {
        gameStage = GameStage.Main;
        playerScript.toggleCameraHeadFollow(false);
        playerScript.EnableControls(false);
        playerScript.toggleMouseLook(false);
        playerScript.immortal = true;
        startedMain = true;
        if (SaveController.instance.HasSave())
        {
            PlayInstructions();
        }
        else
        {
            TextOverlay.instance.PlayText(introLines, PlayInstructions);
        }
    }

    /// <summary>
    /// This method repeats the player lockdown because it can also be reached as a text callback.
    /// With a save it waits 3 seconds and gives control back; otherwise it waits 4 seconds and
    /// shows instructionsLines first.
    /// </summary>
    private void PlayInstructions()
    {
        AudioSwitcher.instance.PlayTextSound();
        TerrainManager.instance.FadeShow(true, false);
        playerScript.Initialize();
        playerScript.toggleCameraHeadFollow(false);
        playerScript.EnableControls(false);
        playerScript.toggleMouseLook(false);
        playerScript.immortal = true;
        if (SaveController.instance.HasSave())
        {
            CoroutineHelper.instance.DoWaitForSeconds(3, PlayInstructions2);
        } else
        {
            CoroutineHelper.instance.DoWaitForSeconds(4, PlayInstructionLines);
        }
    }

    public void PlayInstructionLines()
    {
        TextOverlay.instance.PlayText(instructionsLines, PlayInstructions2);
    }

    /// <summary>
    /// Last step of the Main setup: control and mortality return, and the central pillar stops
    /// being selectable.
    /// </summary>
    private void PlayInstructions2()
    {
        playerScript.toggleCameraHeadFollow(false);
        playerScript.EnableControls(true);
        playerScript.toggleMouseLook(true);
        playerScript.immortal = false;
        ymanaPillar.GetComponent<Selectable>().DisableSelection();
    }

    /// <summary>
    /// Energy is set to 2 and the player made immortal so the ending cannot turn into a death.
    /// PlayWinEnding2 calls WinGame when it finishes.
    /// </summary>
    public void SwitchToEpilogue()
    {
        gameStage = GameStage.Epilogue;
        playerScript.setEnergy(2);
        playerScript.immortal = true;
        playerScript.EnableControls(false);
        StartCoroutine(PlayWinEnding2(WinGame));
    }

    public void SwitchToOutro(bool alive = true)
    {
        gameStage = alive? GameStage.OutroAlive : GameStage.OutroDead;
        if (!alive)
        {
            playerScript.toggleMouseLook(false);
            playerScript.toggleCameraHeadFollow(true);
            playerScript.EnableControls(false);
            Debug.Log("Playing death cutscene");
            StartCoroutine(PlayDeathCutscene());
        }
        else
        {
            PlayWinEnding();
        }
    }

    /// <summary>
    /// Fires once, only after Main has started, the first frame energy drops below 0.35.
    /// </summary>
    void Update()
    {
        if (playerScript.getEnergy() < 0.35f && !warnedHealth  && startedMain)
        {
            TextOverlay.instance.PlayText(flowerHintLines);
            warnedHealth = true;
        }
    }

    /// <summary>
    /// After the death animation and a two-second wait, darkness rises 0.5 per second for three
    /// seconds. If Main had started and the terrain holds the player, a flower is placed 2 units
    /// behind the view and a gravestone 8 further. The camera rises 5 units to cutCamera over
    /// cameraDampTime + 0.5 seconds while brightening, then darkens again before EndGame.
    /// </summary>
    private IEnumerator PlayDeathCutscene()
    {
        playerAnimator.SetTrigger("death");
        float timer = 0;

        yield return new WaitForSeconds(2);
        timer = 0;
        while (timer < 3)
        {
            DisplayController.instance.setCameraVignettingDarkness(timer * 0.5f);
            timer += Time.deltaTime;
            yield return null;
        }
        playerScript.toggleCameraHeadFollow(false);
        DisplayController.instance.setCameraVignetting(1);

        if (startedMain && TerrainManager.instance.HasPlayer()) 
        {
            GameObject flower = Instantiate(deathFlower) as GameObject;
            GameObject graveStoneObj = Instantiate(graveStone) as GameObject;
            Vector3 pos = player.transform.position;
            // Forward is flattened to the XZ plane so the offset is horizontal even when the
            // camera looks up or down.
            pos -= new Vector3 (Camera.main.transform.forward.x, 0, Camera.main.transform.forward.z).normalized * 2;
            tempFlowerPos = pos;
            Util.instance.PhysicsPlaceObject(pos, flower);
            pos -= new Vector3(Camera.main.transform.forward.x, 0, Camera.main.transform.forward.z).normalized * 8;
            tempGravePos = pos;
            Util.instance.PhysicsPlaceObject(pos, graveStoneObj, false);
            flower.GetComponent<Edible>().Bloom();
            flower.GetComponent<Selectable>().selectable = false;

            Camera.main.transform.rotation = cutCamera.transform.rotation;
            Camera.main.transform.position = cutCamera.transform.position;

            // The rise starts 5 units below cutCamera's position and ends at it.
            Vector3 startPos = cutCamera.transform.position;
            startPos.y -= 5;
            Vector3 movePos = cutCamera.transform.position;

            timer = 0;
            float maxTimer = cameraDampTime + 0.5f;

            while (timer < maxTimer)
            {
                DisplayController.instance.setCameraVignettingDarkness( 1 - (timer/maxTimer));
                Camera.main.transform.position = Vector3.Slerp(startPos, movePos, timer/maxTimer);
                timer += Time.deltaTime;
                yield return null;
            }
            timer = 0;

            while (timer < 3)
            {
                DisplayController.instance.setCameraVignettingDarkness(timer * 0.5f);
                timer += Time.deltaTime;
                yield return null;
            }
        }
        EndGame();
    }

    private void PlayWinEnding()
    {
        StartCoroutine(PlayWinEnding1());
    } 


    /// <summary>
    /// Splits the central stone and, 0.6 seconds later, fades the flower in over 1.5 seconds and
    /// makes it selectable.
    /// </summary>
    private IEnumerator PlayWinEnding1()
    {
        Debug.Log("playing win ending!");
        playingEnding = true;
        ymanaPillar.GetComponent<IntroStone>().SplitStone(false);
        yield return new WaitForSeconds(0.6f);
        ymanaFlower.SetActive(true);
        ymanaFlower.GetComponent<Edible>().Fade(true,1.5f, true);
        ymanaFlower.GetComponent<Selectable>().selectable = true;
        ymanaFlower.GetComponent<Selectable>().SetDefaultColorBlack();
    }


    /// <summary>
    /// Darkness goes from 0 to -1 over two seconds while the flower grows from scale 1 to 2. It
    /// later returns to 0, and a final three-second rise to 1 ends in the callback.
    /// </summary>
    private IEnumerator PlayWinEnding2(System.Action callback)
    {


        float timer = 0;
        TerrainManager.instance.EnableTerrainUpdate(false);
        playerScript.EnableControls(false);
        Vector3 bigScale = 2 * Vector3.one;
        ymanaFlower.GetComponent<Edible>().Die();

        // The camera follows ymanaParentJoint during the growth.
        playerScript.toggleCameraHeadFollow(true, false, ymanaParentJoint);


        timer = 0;
        while (timer < 2)
        {
            DisplayController.instance.setCameraVignettingDarkness(-timer/2);
            ymanaFlower.transform.localScale = Vector3.Lerp(Vector3.one, bigScale, timer / 2);
            timer += Time.deltaTime;
            yield return null;
        }
        // PlayText is not yielded on, so the coroutine keeps going while the text shows; the
        // camera is moved to ymanaCamera's pose only when the text ends.
        TextOverlay.instance.PlayText(endingLines2, 
            () => {
                playerScript.toggleMouseLook(false);
                playerScript.EnableControls(false);
                playerScript.toggleCameraHeadFollow(false);
                Camera.main.transform.rotation = ymanaCamera.transform.rotation;
                Camera.main.transform.position = ymanaCamera.transform.position;
            }
            );
        ymanaFlower.transform.localScale = Vector3.one;
        ymanaFlower.GetComponent<Edible>().Fade(true,0.25f, false);
        yield return new WaitForSeconds(7);
        timer = 0;
        while (timer < 2)
        {
            DisplayController.instance.setCameraVignettingDarkness(-1 + timer/2);
            timer += Time.deltaTime;
            yield return null;
        }

        DisplayController.instance.setCameraVignettingDarkness(0);
        DisplayController.instance.setCameraVignetting(0f);
        TerrainManager.instance.FadeShow(false, false);
        DisplayController.instance.setCameraVignettingDarkness(0);
        EffectsController.instance.FadeSandstorm (true, 8f);

        yield return new WaitForSeconds(5);

        ymanaFlower.SetActive(false);
        yield return new WaitForSeconds(1);
        timer = 0;
        while (timer < 3)
        {
            DisplayController.instance.setCameraVignettingDarkness(timer/3);
            timer += Time.deltaTime;
            yield return null;
        }

        callback.Invoke();

    }

    /// <summary>
    /// true opens the waypoint UI with a visible cursor, no input and an immortal player; false
    /// reverses all four.
    /// </summary>
    public void ShowWaypoints(bool show = true)
    {
        playerScript.EnableControls(!show);
        playerScript.toggleMouseLook(!show);
        playerScript.immortal = show;
        Screen.showCursor = show;
        WaypointController.instance.EnableUI(show);
    }

    public void GoToPosition(Vector3 position)
    {
        // The player is placed 2 units above the target before the UI closes.
        position.y = position.y + 2;
        player.transform.position = position;
        ShowWaypoints(false);
    }

    private void EndGame()
    {
        // The same condition as the death cutscene, so only positions it actually recorded are
        // saved, with a random rotation and a false flag.
        if (startedMain && TerrainManager.instance.HasPlayer()) { SaveController.instance.SaveData(tempFlowerPos, tempGravePos, Util.instance.RandomRotation(), false); }
        Application.LoadLevel("ymana-small");
    }

    private void WinGame()
    {
        // A win saves zero vectors with the flag set to true.
        SaveController.instance.SaveData(Vector3.zero, Vector3.zero, Vector3.zero, true);
        Application.LoadLevel("ymana-small");
    }
}
