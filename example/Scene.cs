/*
 * Builds, through the stub engine, the objects the game's scripts expect: a bubble effect, a
 * GameManager whose private serialized fields are filled by reflection, a Tile template for the
 * GridManager, a score counter, and a start screen with three panels. The four live objects are
 * created inactive and activated only at the end, so their Awake and OnEnable run once every field
 * is set; the bubble and tile stay inactive as templates. Run steps fixed 0.05 s frames, and
 * Digits, Panels and Board read the state back as text for the program and the tests.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the game's scene as the editor would, then runs its frames.
/// </summary>
public class Scene
{
    public const float FrameTime = 0.05f;

    public GameManager Manager;
    public GridManager Grid;
    public ScoreCounter Score;
    public StartScreen Screen;
    public ScoreBestCounter Best;
    public GameObject Bubble;
    public Sprite Block = new Sprite { name = "#" };
    public Sprite Piece = new Sprite { name = "+" };

    public Scene()
    {
        // Engine keeps objects and routines in static lists, so each new Scene drops the previous
        // one's and resets Time.time.
        Engine.Clear();
        Bubble = Inactive("Bubble");
        var particles = Bubble.AddComponent<ParticleSystem>();
        particles.duration = 0.4f;
        particles.startLifetime = 0.4f;
        Bubble.AddComponent<Renderer>();
        var effect = Bubble.AddComponent<ParticleEffect>();
        // The tests read these back as sortingLayerName "Bubble" and order 5 on a spawned copy's
        // Renderer.
        effect.sortingLayer = "Bubble";
        effect.sortingOrder = 5;

        var manager = Inactive("GameManager");
        Manager = manager.AddComponent<GameManager>();
        // Sprites named "0" to "9", so Digits can read a counter's value back from sprite names.
        Set(Manager, "numberSprites", Enumerable.Range(0, 10).Select(i => new Sprite { name = i.ToString() }).ToArray());
        // Order matters: GetColorID gives 0 for Block, 1 for Piece and -1 for any other sprite.
        Set(Manager, "blockSprites", new[] { Block, Piece });
        Set(Manager, "bubble", Bubble);
        Set(Manager, "ableClr", new Color(1f, 1f, 1f, 1f));
        // A ghost tile is tinted with this half-transparent colour and gets ableClr back when the
        // ghost is cleared, as the preview test checks.
        Set(Manager, "notAbleClr", new Color(1f, 1f, 1f, 0.5f));

        var tile = Inactive("Tile");
        tile.AddComponent<SpriteRenderer>().sprite = Block;
        // Starts fully grey, yet the tests find spawned tiles at 0 until game over.
        tile.AddComponent<_2dxFX_GrayScale>()._EffectAmount = 1f;
        tile.AddComponent<Tile>();
        var grid = Inactive("Grid");
        Grid = grid.AddComponent<GridManager>();
        Grid.googleAnanytics = grid.AddComponent<GoogleAnalyticsV4>();
        Set(Grid, "TileObj", tile);
        // The grid parents its tiles here; the tests count 100 children.
        Set(Grid, "RootTile", new GameObject("RootTile").transform);

        var score = Inactive("Score");
        Score = score.AddComponent<ScoreCounter>();
        // Four digit images; a best score of 123456 shows as "1234" in the tests.
        AddDigits(score.transform);

        var screen = Inactive("StartScreen");
        Screen = screen.AddComponent<StartScreen>();
        // Field names must equal panel names, and Panels reads them back by child index 0 to 2 in
        // this order.
        foreach (string panel in new[] { "Start", "GameOver", "YourScore" })
            Set(Screen, panel, Child(screen.transform, panel));
        // Child 2 is the YourScore panel, which holds the best-score counter.
        Best = Screen.transform.GetChild(2).gameObject.AddComponent<ScoreBestCounter>();
        AddDigits(Best.transform);

        foreach (var go in new[] { manager, grid, score, screen })
            go.SetActive(true);
    }

    /// <summary>
    /// Creating an object inactive keeps its Awake from running before Set fills the fields.
    /// </summary>
    static GameObject Inactive(string name)
    {
        var go = new GameObject(name);
        go.SetActive(false);
        return go;
    }

    static Transform Child(Transform parent, string name)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent);
        return go.transform;
    }

    static void AddDigits(Transform parent)
    {
        for (int i = 0; i < 4; ++i)
            Child(parent, "Digit").gameObject.AddComponent<Image>();
    }

    static void Set(object target, string field, object value)
    {
        // A misspelt name makes GetField return null, and the call then throws.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
    }

    public void Run(float seconds)
    {
        // Rounds to whole frames: 1.1 s is 22 frames, and a time under half a frame runs none.
        for (int i = 0; i < System.Math.Round(seconds / FrameTime); ++i)
            Engine.Step(FrameTime);
    }

    /// <summary>
    /// The digits that a counter shows: the sprites of its visible images.
    /// </summary>
    public static string Digits(Component counter)
    {
        // A hidden digit has alpha 0, so a score of 40 on four images reads "40".
        return string.Concat(Enumerable.Range(0, counter.transform.childCount)
            .Select(i => counter.transform.GetChild(i).GetComponent<Image>())
            .Where(image => image.color.a > 0f).Select(image => image.sprite.name));
    }

    public string Panels()
    {
        // Only activeSelf is checked, so panel names are listed even while the screen itself is
        // inactive.
        return string.Join(" ", Enumerable.Range(0, 3).Select(i => Screen.transform.GetChild(i).gameObject)
            .Where(panel => panel.activeSelf).Select(panel => panel.name));
    }

    /// <summary>
    /// One character a tile, top row first: its sprite's name, '.' with none.
    /// </summary>
    public static string Board()
    {
        // Rows run from y = Height - 1 down to 0, so row 0 is the last printed line.
        return string.Join("\n", Enumerable.Range(0, GridManager.Height).Reverse().Select(y => string.Concat(
            Enumerable.Range(0, GridManager.Width).Select(x => GridManager.Tiles[x, y].GetSpr()?.name ?? "."))));
    }
}
