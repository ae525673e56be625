// The start: plays the engine's part, turning commands into play.
using System;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Plays the game with no engine: each input line becomes a command, an engine frame follows it,
/// and the game's state comes back as one line of text.
/// </summary>
public static class Host
{
    public static void Main()
    {
        NewRun();
        // Reading stops at end of input or at a line that trims to exactly "quit"; a blank line
        // reaches Do and comes back as an unknown command.
        for (string line; (line = Console.ReadLine()) != null && line.Trim() != "quit";)
            Console.WriteLine(Do(line));
    }

    // A run from nothing: nothing saved or kept, scene 0 built and woken.
    public static void NewRun()
    {
        // Kept objects are cleared here too, unlike a scene load in Engine.Frame, which drops only
        // objects not marked with DontDestroyOnLoad.
        GameObject.live.Clear();
        PlayerPrefs.DeleteAll();
        AdManager.Instance = null;
        // SceneManager.LoadScene only sets Engine.loading, so the next frame rebuilds the scene
        // through this delegate.
        Engine.buildScene = BuildScene;
        BuildScene();
        Engine.Frame();
    }

    // One command, then a frame; returns the game's state.
    public static string Do(string line)
    {
        var game = Singleton<GameManager>.Instance;
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // A missing or non-numeric second word leaves n at 0, so "wait" alone runs no frames and
        // "props" alone moves no props.
        float.TryParse(words.ElementAtOrDefault(1), out var n);
        // This is the box of the stage ahead. Live boxes come in the order they were made, so with
        // stagesCompleted 1 this is the second stage's box. It is null past the last box or when
        // no box is live.
        var box = Object.FindObjectsOfType<ScoreCounter>().ElementAtOrDefault(game.stagesCompleted);
        switch (words.FirstOrDefault())
        {
            case "start": game.StartGame(); break;
            case "props" or "arrive" when box == null: return "no box ahead";
            case "props":
                // Takes up to n colliders from the box's own stage that are not already at its
                // position, so props moved by an earlier command are not counted again; "props
                // 2.7" moves 2.
                foreach (var prop in Object.FindObjectsOfType<Collider>().Where(c => c.transform.parent == box.transform.parent && c.transform.position != box.transform.position).Take((int)n))
                {
                    prop.transform.position = box.transform.position;
                    // Stands in for the physics trigger: the prop is placed at the box, then
                    // passed to every OnTriggerEnter on the box's object.
                    box.gameObject.SendMessage("OnTriggerEnter", prop);
                }
                break;
            case "arrive": box.gameObject.SendMessage("OnTriggerEnter", Object.FindObjectOfType<Player>().GetComponent<Collider>()); break;
            // Time advances 0.02 per frame, so "wait 1" runs about 50 frames, before the one frame
            // every command gets.
            case "wait": for (float t = 0; t < n; t += Time.deltaTime) Engine.Frame(); break;
            case "revive": game.Revive(); break;
            case "free": game.ADFreeRevive(); break;
            case "next": game.NextLevel(); break;
            case "restart": game.Restart(); break;
            case "escape": Input.pressed = KeyCode.Escape; Engine.Frame(); break;
            default: return "unknown command: " + line;
        }
        Engine.Frame();
        return State();
    }

    public static string State()
    {
        var game = Singleton<GameManager>.Instance;
        // This order sets the order of the names shown. The start button sits under the menu, so
        // it shows only while both are active.
        var panels = new[] { game.menuPanel, game.startButton, game.gamePanel, game.gameOverPanel };
        return $"score {game.scoreText.text} | level {game.currentLevelText.text} next {game.nextLevelText.text} | stages {game.stagesCompleted}/3"
            + $" | showing {string.Join(", ", panels.Where(p => p.activeInHierarchy).Select(p => p.name))} | pusher at {Object.FindObjectOfType<Player>().transform.position.z:0.##}";
    }

    static void BuildScene()
    {
        Add<AdManager>("AdManager");
        var sound = Add<SoundManager>("SoundManager");
        sound.audioSource = sound.gameObject.AddComponent<AudioSource>();
        foreach (var clip in typeof(SoundManager).GetFields().Where(f => f.FieldType == typeof(AudioClip)))
            clip.SetValue(sound, new AudioClip { name = clip.Name });

        var message = Add<UIMessages>("Message");
        message.messageText = message.gameObject.AddComponent<TextMeshProUGUI>();
        message.messageAnim = message.gameObject.AddComponent<Animator>();

        var theme = Add<LevelTheme>("LevelTheme");
        theme.colors = new[] { new Color(0.9f, 0.4f, 0.3f), new Color(0.3f, 0.6f, 0.9f) };
        // The material starts on colors[0], and LevelTheme's index also starts at 0, so the first
        // NewTheme turns it to colors[1].
        theme.levelMaterial = new Material { color = theme.colors[0] };

        var player = Add<Player>("Player");
        player.gameObject.tag = "Player";
        player.gameObject.AddComponent<Collider>();
        player.anim = player.gameObject.AddComponent<Animator>();

        Add<LevelGenerator>("LevelGenerator").stagePrefab = StagePrefab();

        var game = Add<GameManager>("GameManager");
        game.menuPanel = Add<MenuEvents>("menu").gameObject;
        Set(game, "menuAnim", game.menuPanel.AddComponent<Animator>());
        game.startButton = Add<Image>("start button", game.menuPanel, false).gameObject;
        game.gameOverPanel = Add<Image>("game over", null, false).gameObject;
        game.gamePanel = Add<Image>("game").gameObject;
        game.scoreText = Label(game, "scoreAnim");
        game.currentLevelText = Label(game, "curLvlAnim");
        game.nextLevelText = Label(game, "nextLvlAnim");
        // Stage1 to Stage3 sit under the game panel. Each image starts white, the colour the tests
        // expect for stages not yet passed.
        game.stageProgress = new[] { 1, 2, 3 }.Select(i => Add<Image>("Stage" + i, game.gamePanel)).ToArray();
        Set(game, "stageAnims", game.stageProgress.Select(image => image.gameObject.AddComponent<Animator>()).ToArray());
        game.completedColor = new Color(0.2f, 0.8f, 0.3f);
    }

    static GameObject StagePrefab()
    {
        var stage = new GameObject("Stage");
        for (int i = 0; i < 25; i++)
        {
            var prop = Add<Collider>("Prop", stage);
            prop.gameObject.tag = "Prop";
            // Positions are local to the stage, which sits at the origin here: props at z 10 to 34
            // and the box at 40. The copy placed at z 50 puts them at 60 to 84 and 90.
            prop.transform.position = new Vector3(0, 0, 10 + i);
        }
        var box = Add<ScoreCounter>("Box", stage);
        box.transform.position = new Vector3(0, 0, 40);
        box.boxAnim = box.gameObject.AddComponent<Animator>();
        box.gateAnim = Add<Animator>("Gate", box.gameObject);
        box.scoreText = Add<TextMeshProUGUI>("Label", box.gameObject);
        box.confetti = Add<ParticleSystem>("Confetti", box.gameObject, false).gameObject;
        // This effect is not under the box, so every copy of the stage refers to this one effect
        // instead of a copy of its own.
        box.propDestroyEffect = Add<ParticleSystem>("PropDestroyEffect");
        box.stageCompletePhrases = new[] { "Great!", "Perfect!" };
        // Prefab assets stay out of the live scene: they neither run nor are found.
        Object.Destroy(box.propDestroyEffect.gameObject);
        Object.Destroy(stage);
        return stage;
    }

    static T Add<T>(string name, GameObject parent = null, bool active = true) where T : Component, new()
    {
        var obj = new GameObject(name);
        obj.transform.parent = parent?.transform;
        // An inactive object stays in the live list, but FindObjectsOfType and the frame loop skip
        // it.
        obj.SetActive(active);
        return obj.AddComponent<T>();
    }

    static TextMeshProUGUI Label(GameManager game, string animField)
    {
        var label = Add<TextMeshProUGUI>(animField, game.gamePanel);
        Set(game, animField, label.gameObject.AddComponent<Animator>());
        return label;
    }

    // Private [SerializeField] fields, set as Unity's scene loader sets them.
    static void Set(object target, string field, object value) =>
        target.GetType().GetField(field, Engine.Flags).SetValue(target, value);

    // The menu's animation event: once the scene has woken, the start button shows.
    class MenuEvents : MonoBehaviour
    {
        void Start() => Singleton<GameManager>.Instance.ShowStartButton();
    }
}
