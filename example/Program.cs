// The example plays the Unity engine's part and no more: it builds the game's scene in code, loads
// it in the stand-in's player loop, hands typed commands to the scripts as taps and keys, and
// prints the screen as text in the renderer's place.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;

public static class Example
{
    private static readonly string[] values = { "2", "4", "8", "16", "32", "64", "128", "256", "512", "1024", "2048" };

    public static void Main(string[] args)
    {
        Load(args);
        PlayerLoop.Run(1);
        Console.WriteLine(Render());
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (line.Trim().Length == 0) continue;
            Console.WriteLine("> " + line.Trim());
            Console.WriteLine(Command(line));
        }
    }

    /// <summary>
    /// left, right, jump, wait N, or the name of the object to tap; then 0.25 s of frames.
    /// </summary>
    public static string Command(string line)
    {
        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words[0] == "left") PlayerLoop.Press(KeyCode.LeftArrow);
        else if (words[0] == "right") PlayerLoop.Press(KeyCode.RightArrow);
        else if (words[0] == "jump") PlayerLoop.Press("Jump");
        else if (words[0] == "wait") PlayerLoop.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
        else if (!PlayerLoop.Tap(words[0])) return "No object is named " + words[0];
        PlayerLoop.Run(0.25f);
        return Render();
    }

    /// <summary>
    /// Builds and loads the scene; each setting, Object.field=value, sets an inspector value of
    /// that object's component before the load.
    /// </summary>
    public static void Load(params string[] settings)
    {
        PlayerLoop.Load(() =>
        {
            new GameObject("Main Camera").AddComponent<Camera>().transform.position = new Vector3(0, 0, -10);
            GameObject klocki = new GameObject("Klocki");
            Sound(klocki, "end", 2, false);
            GameObject tlo = new GameObject("Tlo");
            Sound(tlo, "music", 60, true);
            tlo.AddComponent<Soundy>();
            new GameObject("Ads").AddComponent<Ads>();

            new GameObject("Tap").AddComponent<TapHelp>();
            Transform help = Pane("HelpBg", 0.2f).transform.parent;
            Text(help, "LeftTap", "Tap left", 0.25f, 0.85f);
            Text(help, "RightTap", "Tap right", 0.75f, 0.85f);
            foreach (bool left in new[] { true, false })
            {
                GameObject side = new GameObject(left ? "Left" : "Right");
                side.AddComponent<Tapped>().left = left;
                Sound(side, left ? "left" : "right", 0.5f, false);
            }

            Transform level = Pane("Level", 0.2f).transform.parent;
            Text(level, "LevelText", "", 0.5f, 0.9f);
            Text(level, "SubLevelText", "", 0.5f, 0.82f);

            GameObject progress = new GameObject("Progress");
            progress.transform.position = new Vector3(0, 0, 5);
            progress.AddComponent<ProgressLogic>().progressMaterial = new Material();

            MenuPane menu = Pane("Menu", 0.8f);
            menu.gameObject.AddComponent<MenuLogic>();
            Transform holder = menu.transform.parent;
            Text(holder, "MainText", "", 0.5f, 0.9f).AddComponent<MenuFollower>().toFollow = menu;
            Text(holder, "ResultText", "", 0.5f, 0.8f);
            Text(holder, "ResultDetText", "", 0.5f, 0.7f);
            Text(holder, "PlayAgain", "Play again", 0.3f, 0.6f).AddComponent<PlayAgain>();
            Switch(Text(holder, "Music", "", 0.7f, 0.6f).AddComponent<OnMusic>(), "Music: on", "Music: off");
            Switch(Text(holder, "SoundFX", "", 0.3f, 0.52f).AddComponent<OnSoundFX>(), "Sounds: on", "Sounds: off");
            Button<OnStats>(holder, "Stats", "Leaderboard", 0.7f, 0.52f);
            Button<OnShare>(holder, "Share", "Share", 0.3f, 0.44f);
            Button<OnFacebook>(holder, "Facebook", "Facebook", 0.7f, 0.44f);
            Button<OnTwitter>(holder, "Twitter", "Twitter", 0.3f, 0.36f);
            Button<OnShareHub>(holder, "ShareHub", "Share with...", 0.7f, 0.36f);
            Button<OnRate>(holder, "Rate", "Rate", 0.3f, 0.28f);
            Button<OnOther>(holder, "Other", "More games", 0.7f, 0.28f);

            // Added last, so that its Start, which shows the help and hides the menu, follows the
            // panes' and TapHelp's, as the engine's script execution order would set it.
            KlockiLogic2 logic = klocki.AddComponent<KlockiLogic2>();
            logic.columns = 2;
            logic.margin = 0.1f;
            // Its moves and merges settle within the 0.25 s that follows each command.
            logic.defaultSpeed = 0.2f;
            logic.wzorceKlockow = values.Select(BlankSprite).ToArray();
            GameObject block = new GameObject("Klocek");
            block.AddComponent<SpriteRenderer>().sprite = BlankSprite(".");
            logic.wzorKlocka = PlayerLoop.Prefab(block).AddComponent<KlocekLogic>();

            foreach (string setting in settings)
            {
                string[] parts = setting.Split('.', 2), assignment = parts[1].Split('=', 2);
                Component owner = GameObject.Find(parts[0]).GetComponents<Component>().First(c => c.GetType().GetField(assignment[0]) != null);
                System.Reflection.FieldInfo field = owner.GetType().GetField(assignment[0]);
                field.SetValue(owner, Convert.ChangeType(assignment[1], field.FieldType, CultureInfo.InvariantCulture));
            }
        });
    }

    /// <summary>
    /// The board row by row from the top, each cell the name of its front-most visible sprite;
    /// the visible texts; how full the time bar is; the playing sounds.
    /// </summary>
    public static string Render()
    {
        StringBuilder screen = new StringBuilder();
        KlockiLogic2 logic = GameObject.Find("Klocki").GetComponent<KlockiLogic2>();
        float pitch = 1 + logic.margin;
        string[,] cells = new string[logic.columns, logic.rows];
        float[,] depth = new float[logic.columns, logic.rows];
        foreach (SpriteRenderer sprite in UnityEngine.Object.FindObjectsOfType<SpriteRenderer>())
        {
            if (!sprite.enabled || sprite.sprite == null || sprite.material.color.a <= 0) continue;
            Vector3 offset = sprite.transform.position - logic.transform.position;
            int x = (int)Math.Round(offset.x / pitch + logic.columns / 2f - 0.5f), y = (int)Math.Round(offset.y / pitch + logic.rows / 2f - 0.5f);
            if (x < 0 || y < 0 || x >= logic.columns || y >= logic.rows || (cells[x, y] != null && depth[x, y] <= offset.z)) continue;
            cells[x, y] = sprite.sprite.name;
            depth[x, y] = offset.z;
        }
        for (int y = logic.rows - 1; y >= 0; y--)
        {
            for (int x = 0; x < logic.columns; x++) screen.Append((cells[x, y] ?? "").PadLeft(6));
            screen.AppendLine();
        }
        foreach (GUIText text in UnityEngine.Object.FindObjectsOfType<GUIText>())
        {
            Vector3 at = text.transform.position;
            if (text.enabled && text.text.Length > 0 && text.material.color.a > 0 && at.x >= 0 && at.x <= 1 && at.y >= 0 && at.y <= 1)
            {
                screen.AppendLine("[" + text.gameObject.name + "] " + text.text.Replace("\n", " / "));
            }
        }
        screen.AppendLine("Time bar: " + Math.Round(TimeBar() * 100) + "%");
        foreach (AudioSource source in UnityEngine.Object.FindObjectsOfType<AudioSource>().Where(s => s.isPlaying))
        {
            screen.AppendLine("Playing " + source.clip.name + ": " + (source.mute ? "muted" : source.volume.ToString("0.00", CultureInfo.InvariantCulture)));
        }
        return screen.ToString();
    }

    /// <summary>
    /// The share of the screen's height that the Progress mesh covers.
    /// </summary>
    public static float TimeBar()
    {
        GameObject bar = GameObject.Find("Progress");
        float[] heights = bar.GetComponent<MeshFilter>().mesh.vertices.Select(v => v.y + bar.transform.position.y).ToArray();
        float bottom = Camera.main.ScreenToWorldPoint(new Vector3(0, 0, 0)).y, top = Camera.main.ScreenToWorldPoint(new Vector3(0, Screen.height, 0)).y;
        return Math.Max(0, Math.Min(top, heights.Max()) - Math.Max(bottom, heights.Min())) / (top - bottom);
    }

    private static Sprite BlankSprite(string name)
    {
        Sprite sprite = Sprite.Create(new Texture2D(100, 100), new Rect(0, 0, 100, 100), new Vector2(0.5f, 0.5f), 100);
        sprite.name = name;
        return sprite;
    }

    private static void Sound(GameObject owner, string clip, float seconds, bool music)
    {
        AudioSource source = owner.AddComponent<AudioSource>();
        source.clip = AudioClip.Create(clip, (int)(seconds * 44100), 1, 44100, false);
        source.loop = source.playOnAwake = music;
    }

    /// <summary>
    /// The pane, under a parent that holds it and its texts; the texts are on screen while the
    /// pane is shown, and above it while the pane is hidden.
    /// </summary>
    private static MenuPane Pane(string name, float height)
    {
        GameObject pane = new GameObject(name);
        pane.transform.parent = new GameObject(name + "Holder").transform;
        MenuPane menuPane = pane.AddComponent<MenuPane>();
        menuPane.height = height;
        return menuPane;
    }

    private static GameObject Text(Transform parent, string name, string text, float x, float y)
    {
        GameObject label = new GameObject(name);
        label.transform.position = new Vector3(x, y, 0);
        label.transform.parent = parent;
        label.AddComponent<GUIText>().text = text;
        return label;
    }

    private static void Switch(OnOffSwitcher switcher, string onState, string offState)
    {
        switcher.OnState = onState;
        switcher.OffState = offState;
    }

    private static void Button<T>(Transform parent, string name, string label, float x, float y) where T : MonoBehaviour
    {
        GameObject button = Text(parent, name, label, x, y);
        button.AddComponent<TextChanger>();
        button.AddComponent<T>();
    }
}
