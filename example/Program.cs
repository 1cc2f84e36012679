// The start: does the host's part that Unity does for the game. It builds the main scene and the
// three prefabs, runs frames, and turns typed commands into the touches and button presses that
// Unity would deliver. The save folder is the first argument, else $BRICK_SAVE, else ./save.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Example
{
    static GameController _game;
    static BrickManager _board;
    static Transform _ballLayer;
    static readonly List<GameObject> _layers = new List<GameObject>();
    static readonly List<Text> _texts = new List<Text>();

    public static void Main(string[] args)
    {
        Application.persistentDataPath = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("BRICK_SAVE") ?? "save";
        Start();
        Execute("show");
        string line;
        while ((line = Console.ReadLine()) != null && Execute(line)) { }
        Quit();
    }

    public static void Start()
    {
        LayerMask.Names[9] = "Wall";
        _layers.Clear();
        _texts.Clear();
        var prefabs = Make("Prefabs", null);
        prefabs.SetActive(false);
        Resources.Register("Prefab/Ball", BallPrefab(prefabs));
        Resources.Register("Prefab/Brick", BrickPrefab(prefabs));
        Resources.Register("Prefab/BallItem", BallItemPrefab(prefabs));

        Make("GoogleAnalytics", null).AddComponent<GoogleAnalyticsV4>();
        Make("MessengerHelper", null).AddComponent<MessengerHelper>();
        var sound = Make("SoundManager", null).AddComponent<SoundManager>();
        sound._listSource = Enumerable.Range(0, 3).Select(_ => sound.gameObject.AddComponent<AudioSource>()).ToList();

        // The scene is built inactive and then woken as a whole, as Unity loads a scene.
        var canvas = Make("Canvas", null);
        canvas.SetActive(false);
        BuildScene(canvas);
        canvas.SetActive(true);
        Host.Run(1f);
    }

    static void BuildScene(GameObject canvas)
    {
        Wall("WallLeft", canvas, -483, 0, 200, 1200);
        Wall("WallRight", canvas, 483, 0, 200, 1200);
        Wall("WallTop", canvas, 0, 475, 1200, 200);
        Wall("WallBot", canvas, 0, -434, 1200, 200).tag = "WallBot";

        _board = Make("BrickManager", canvas).AddComponent<BrickManager>();
        ((RectTransform)_board.transform).sizeDelta = new Vector2(766, 750);
        _board._Row = 9;
        _board._Col = 7;

        _game = Make("GameController", canvas).AddComponent<GameController>();
        _game._brickManager = _board;
        _game._ballLayer = _ballLayer = Make("BallLayer", canvas).transform;
        _game._arrow = Hidden("Arrow", canvas).transform;
        _game._pointArrow = Hidden("PointArrow", canvas).transform;
        _game._touchArrow = Hidden("TouchArrow", canvas).transform;
        _game._numberBallTxt = Label("NumberBallText", canvas, -280);

        var main = Make("MainGameScene", canvas).AddComponent<MainGameScene>();
        main._mainGameController = _game;
        main._currentScore = Label("ScoreText", canvas, 450);
        main._bestScore = Label("RecordText", canvas, 450);
        main._modeContent = Label("ModeText", canvas, 450);
        main._modeContent.text = "Ball X 1";
        main._descriptTxt = Label("DescriptionText", canvas, 0);
        main._descriptTxt.gameObject.SetActive(false);
        Make("SettingButton", canvas).AddComponent<ButtonEffect>();

        var moreGame = Panel<PanelMoreGame>("LayerMoreGame", "PanelMoreGame", canvas);
        moreGame._layerTouch = moreGame.transform.parent.gameObject;
        main._panelMoreGame = moreGame.gameObject;

        main._panelSetting = Panel<PanelSettingScript>("LayerSetting", "PanelSetting", canvas);
        main._panelSetting._layerTouch = main._panelSetting.transform.parent.gameObject;
        main._panelSetting._panelMoreGame = moreGame;
        var setting = main._panelSetting.gameObject;
        main._panelSetting._iconSoundOff = Make("IconSoundOff", setting);
        main._panelSetting._gameoverText = Make("GameOverText", setting);
        main._panelSetting._listObject = new[] { "ResumeButton", "ReplayButton", "SoundButton", "RateButton", "NoAdsButton", "MoreGameButton" }
            .Select(n => Make(n, setting).transform).ToList();
        main._panelSetting._resumeButton = main._panelSetting._listObject[0].gameObject;

        main._panelTutorial = Panel<PanelTutorialScript>("LayerTutorial", "PanelTutorial", canvas);
        main._panelTutorial._layerTouch = main._panelTutorial.transform.parent.gameObject;

        var modeLayer = Make("ModeChoseLayer", canvas);
        modeLayer.AddComponent<Image>().color = new Color(0, 0, 0, 0);
        modeLayer.SetActive(false);
        _layers.Add(modeLayer);
        main._modeChoseLayer = modeLayer.AddComponent<ModeChoseLayer>();
        main._modeChoseLayer._listObj = new List<GameObject> { Make("ModeBall1", modeLayer), Make("ModeBall25", modeLayer) };

        main._panelRate = Panel<PanelRateScript>("LayerRate", "PanelRate", canvas);
        main._panelRate._layerTouch = main._panelRate.transform.parent.gameObject;

        main._panelInhouseAds = Panel<PanelInhouseAds>("LayerInhouseAds", "PanelInhouseAds", canvas);
        main._panelInhouseAds._layerTouch = main._panelInhouseAds.transform.parent.gameObject;
        main._panelInhouseAds._gameName = Label("GameName", main._panelInhouseAds.gameObject, 0);
        main._panelInhouseAds._fullImg = Make("FullImage", main._panelInhouseAds.gameObject).AddComponent<Image>();
    }

    static IEnumerable<Transform> Children(this Transform t) => Enumerable.Range(0, t.childCount).Select(t.GetChild);

    static GameObject Make(string name, GameObject parent, float x = 0, float y = 0)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent?.transform);
        go.transform.localPosition = new Vector3(x, y);
        return go;
    }

    static GameObject Hidden(string name, GameObject parent)
    {
        var go = Make(name, parent);
        go.AddComponent<Image>();
        go.SetActive(false);
        return go;
    }

    static Text Label(string name, GameObject parent, float y)
    {
        var text = Make(name, parent, 0, y).AddComponent<Text>();
        _texts.Add(text);
        return text;
    }

    static GameObject Wall(string name, GameObject parent, float x, float y, float width, float height)
    {
        var wall = Make(name, parent, x, y);
        wall.layer = 9;
        wall.AddComponent<BoxCollider2D>().size = new Vector2(width, height);
        return wall;
    }

    static T Panel<T>(string layerName, string panelName, GameObject parent) where T : MonoBehaviour, new()
    {
        var layer = Make(layerName, parent);
        layer.AddComponent<Image>().color = new Color(0, 0, 0, 0);
        layer.SetActive(false);
        _layers.Add(layer);
        return Make(panelName, layer).AddComponent<T>();
    }

    static GameObject BallPrefab(GameObject prefabs)
    {
        var ball = Make("Ball", prefabs);
        ball.layer = ColisionDetect.LayerBall;
        ball.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Static;
        ball.AddComponent<CircleCollider2D>().radius = 15;
        ball.AddComponent<MoveScript>();
        ball.AddComponent<ColisionDetect>();
        ball.AddComponent<BallController>();
        return ball;
    }

    static GameObject BrickPrefab(GameObject prefabs)
    {
        var brick = Make("Brick", prefabs);
        brick.tag = "Brick";
        brick.AddComponent<BoxCollider2D>().size = new Vector2(Constant.WIDTH_BRICK, Constant.HEIGHT_BRICK);
        var script = brick.AddComponent<BrickScript>();
        script._image = brick.AddComponent<Image>();
        script._hpText = Make("HP", brick).AddComponent<Text>();
        return brick;
    }

    static GameObject BallItemPrefab(GameObject prefabs)
    {
        var item = Make("BallItem", prefabs);
        item.tag = "BallItem";
        var trigger = item.AddComponent<CircleCollider2D>();
        trigger.isTrigger = true;
        trigger.radius = 15;
        item.AddComponent<BallItemScript>()._image = Make("Image", item);
        return item;
    }

    // Runs one typed command; false when the game is to quit.
    public static bool Execute(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return true;
        switch (words[0])
        {
            case "drag" when words.Length == 5 && _layers.Any(l => l.activeInHierarchy):
                Console.WriteLine("the touch lands on the open panel");
                break;
            case "drag" when words.Length == 5:
                var from = new PointerEventData { position = new Vector2(float.Parse(words[1]), float.Parse(words[2])) };
                var to = new PointerEventData { position = new Vector2(float.Parse(words[3]), float.Parse(words[4])) };
                if ((to.position - from.position).magnitude < 10)
                {
                    Console.WriteLine("the touch did not move past the drag threshold: no drag");
                    break;
                }
                _game.OnBeginDrag(from);
                Host.Frame();
                _game.OnDrag(to);
                Host.Frame();
                _game.OnEndDrag(to);
                break;
            case "click" when words.Length >= 3:
                Click(words[1], words[2], words.Length > 3 ? int.Parse(words[3]) : (int?)null);
                break;
            case "wait" when words.Length == 2:
                Host.Run(float.Parse(words[1]));
                return true;
            case "pause":
                Host.Pause(true);
                break;
            case "resume":
                Host.Pause(false);
                break;
            case "show":
                Show();
                return true;
            case "quit":
                return false;
            default:
                Console.WriteLine("commands: drag X0 Y0 X1 Y1 | click OBJECT METHOD [INT] | wait SECONDS | pause | resume | show | quit");
                return true;
        }
        Host.Frame();
        return true;
    }

    public static void Quit()
    {
        Host.Quit();
    }

    // A button's On Click: a public method of a script on the active object so named.
    static void Click(string objectName, string methodName, int? value)
    {
        var target = GameObject.Find(objectName);
        var argTypes = value.HasValue ? new[] { typeof(int) } : Type.EmptyTypes;
        var script = target == null ? null : target.GetComponents<MonoBehaviour>().FirstOrDefault(c => c.GetType().GetMethod(methodName, argTypes) != null);
        if (script == null)
        {
            Console.WriteLine($"no button {objectName} {methodName} on the screen");
            return;
        }
        script.GetType().GetMethod(methodName, argTypes).Invoke(script, value.HasValue ? new object[] { value.Value } : null);
    }

    public static void Show()
    {
        foreach (var text in _texts.Where(t => t.gameObject.activeInHierarchy && t.text != string.Empty))
            Console.WriteLine($"{text.gameObject.name}: {text.text}");
        var open = _layers.Where(l => l.activeSelf).Select(l => l.name).ToList();
        Console.WriteLine("open: " + (open.Count == 0 ? "none" : string.Join(", ", open)));
        var cells = new string[_board._Row, _board._Col];
        foreach (var child in _board.transform.Children())
        {
            var brick = child.GetComponent<BrickScript>();
            var item = child.GetComponent<BallItemScript>();
            var model = brick?.Export();
            if (brick != null) Put(cells, model.Row, model.Col, model.HP.ToString());
            else if (item != null && child.gameObject.layer != ColisionDetect.LayerBall) Put(cells, item.Export().Row, item.Export().Col, "o");
        }
        for (int row = _board._Row - 1; row >= 0; row--)
            Console.WriteLine($"row {row}: " + string.Join(" ", Enumerable.Range(0, _board._Col).Select(c => (cells[row, c] ?? ".").PadLeft(3))));
        Console.WriteLine("balls: " + _ballLayer.childCount);
    }

    static void Put(string[,] cells, int row, int col, string value) => cells[Math.Clamp(row, 0, cells.GetLength(0) - 1), col] = value;
}
