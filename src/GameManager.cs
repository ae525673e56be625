/*
 * Runs the level loop. Start builds the level, restores score and level from PlayerPrefs and shows
 * the menu, and StartGame sends the player in. ScoreCounter calls StageCompleted for each stage
 * passed and GameOver when a stage fails. NextLevel builds a fresh level and saves progress. Each
 * frame, Update checks AdManager's Givehim flag and revives the player through the last
 * ScoreCounter reached. The Score and Level properties keep their texts and animations in step,
 * which writing the backing fields directly would skip.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;



public class GameManager : Singleton<GameManager>
{

    public int stagesCompleted = 0;
    public int level = 1;
    public int score = 0;
    public PropStyleData styleData;


    /// <summary>
    /// ScoreCounter raises this through Score++, so each prop updates the text and plays "Change"
    /// only when the animator is active.
    /// </summary>
    public int Score
    {
        get { return score; }
        set
        {
            score = value;
            scoreText.text = score.ToString();
            if (scoreAnim.isActiveAndEnabled == true) { scoreAnim.SetTrigger("Change"); }
        }
    }
    public int Level
    {
        get { return level; }
        set
        {
            level = value;
            currentLevelText.text = level.ToString();
            // The next-level text is always one higher: level 4 shows 4 and 5.
            nextLevelText.text = (level + 1).ToString();
            if (curLvlAnim.isActiveAndEnabled == true) { curLvlAnim.SetTrigger("Change"); }
            if (nextLvlAnim.isActiveAndEnabled == true) { nextLvlAnim.SetTrigger("Change"); }
        }
    }

    [Header("UI")]
    public GameObject gameOverPanel;
    public GameObject menuPanel;
    public GameObject gamePanel;
    [Space]
    public GameObject startButton;
    public TextMeshProUGUI currentLevelText;
    public TextMeshProUGUI nextLevelText;
    public Image[] stageProgress;
    public Color completedColor;
    public TextMeshProUGUI scoreText;


    [Header("Animators")]
    [SerializeField] private Animator menuAnim;
    [SerializeField] private Animator scoreAnim;
    [SerializeField] private Animator curLvlAnim;
    [SerializeField] private Animator nextLvlAnim;
    [SerializeField] private Animator[] stageAnims;
    

    private LevelGenerator levelGenerator;
    private Player player;

    [HideInInspector] public ScoreCounter lastCounter;
    private LevelTheme levelTheme;

    

    protected override void Awake()
    {
        base.Awake();

        // These are looked up once, and Start and NextLevel use them without null checks, so the
        // scene must contain each one.
        levelGenerator = FindObjectOfType<LevelGenerator>();
        player = FindObjectOfType<Player>();
        levelTheme = FindObjectOfType<LevelTheme>();
    }

    private void Update()
    {
        if (AdManager.Instance.Givehim)
        {
            // Clearing the flag before reviving applies each reward once, even though Update runs
            // every frame.
            AdManager.Instance.Givehim = false;
            ADFreeRevive();
        }

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Escape reloads scene 0 and drops any progress made since the last NextLevel saved
            // it.
            SceneManager.LoadScene(0);
        }
    }

    void Start()
    {
        levelGenerator.ResetLevel();
        levelGenerator.GenerateLevel();

        // The defaults 0 and 1 apply on a first run, before anything has been saved.
        Score = PlayerPrefs.GetInt("score", 0);
        Debug.Log("level = " + PlayerPrefs.GetInt("level", 1));
        Level = PlayerPrefs.GetInt("level", 1);

        menuPanel.SetActive(true);
        gamePanel.SetActive(false);

        SingletonNoMono<SystemCaller>.Instance.DisplayAD("1");
    }

    void UpdateLevelProgress()
    {
        // At least three stageProgress images must exist. Marker i is coloured once i+1 stages are
        // done, so 2 completed stages colour markers 0 and 1.
        for (int i = 0; i < 3; i++)
        {
            if (i + 1 <= stagesCompleted) stageProgress[i].color = completedColor;
            else stageProgress[i].color = Color.white;
        }

        // Only the newest marker animates, and stagesCompleted must stay within the length of
        // stageAnims.
        if(stagesCompleted > 0 && stageAnims[stagesCompleted - 1].isActiveAndEnabled == true) { stageAnims[stagesCompleted - 1].SetTrigger("Change"); }
    }

    bool stageHandled = false;
    public void StageCompleted()
    {

        stageHandled = false;
        Debug.Log("N");
        stagesCompleted++;

        Singleton<SoundManager>.Instance.StageComplete();

        UpdateLevelProgress();
    }

    public void NextLevel()
    {
        Debug.Log("NextLevel");

        levelTheme.NewTheme();
        levelGenerator.ResetLevel();
        levelGenerator.GenerateLevel();

        Singleton<SoundManager>.Instance.LevelComplete();

        // Level++ goes through the property to refresh the texts. Resetting stagesCompleted before
        // UpdateLevelProgress turns every marker white again.
        Level++;
        stagesCompleted = 0;

        UpdateLevelProgress();

        
       
        // This is the only place score and level are saved, so progress persists only when a level
        // finishes.
        PlayerPrefs.SetInt("score", score);
        PlayerPrefs.SetInt("level", level);
        Debug.Log("level = " + PlayerPrefs.GetInt("level", 1));
    }

    public void StartGame()
    {
        player.Move();
        player.EnterTunnel();
        menuAnim.SetTrigger("Out");
        gamePanel.SetActive(true);
    }

    public void GameOver()
    {
        SingletonNoMono<SystemCaller>.Instance.DisplayAD("4");
        gameOverPanel.SetActive(true);
        Singleton<SoundManager>.Instance.Lost();
    }

    /// <summary>
    /// This only asks for an ad to be shown. The revive itself happens later in Update, once the
    /// reward sets Givehim.
    /// </summary>
    public void Revive()
    {
        SingletonNoMono<SystemCaller>.Instance.DisplayAD("2");
    }
    public void ADFreeRevive()
    {
        gameOverPanel.SetActive(false);
        // If no counter has been reached yet, this only hides the panel. Otherwise, OpenGates
        // forces that counter's target and reruns its check, letting the player through.
        if (lastCounter != null) lastCounter.OpenGates();
    }

    public void ShowStartButton()
    {
        startButton.SetActive(true);
    }

    public void Restart()
    {
        // Saved level minus one turns back into the saved level after NextLevel's increment: a
        // saved 5 becomes 4, then 5. NextLevel also saves the current score before the scene
        // reloads.
        Level = PlayerPrefs.GetInt("level", 1) - 1;
        NextLevel();
        SceneManager.LoadScene(0);
    }
}
