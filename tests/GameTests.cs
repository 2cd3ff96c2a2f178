/*
 * xUnit tests that drive the game through a fresh Scene. They cover tile spawning, line clearing
 * and its fade, ghost previews, coordinate rounding, the score and best-score counters, the start
 * screen's panels, the grey effect after game over and bubble recycling. Parallel runs are
 * disabled because Engine, GridManager.Tiles and the PlayerPrefs file are shared static state.
 * Most tests first run 0.1 s so the grid has spawned its tiles.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    /// <summary>
    /// xUnit builds a new class instance for each test, so each test gets a new Scene, whose
    /// constructor clears the engine.
    /// </summary>
    readonly Scene scene = new Scene();

    static Tile At(int x, int y)
    {
        return GridManager.Tiles[x, y];
    }

    /// <summary>
    /// The sound and analytics stubs print to the console, so this redirects Console.Out while the
    /// action runs and returns what it wrote.
    /// </summary>
    static string Output(Action action)
    {
        var console = Console.Out;
        var output = new StringWriter();
        Console.SetOut(output);
        action();
        Console.SetOut(console);
        return output.ToString();
    }

    /// <summary>
    /// Repeats what Program does at game over: Set1stTime, then hiding and showing the screen so it
    /// is enabled afresh and redraws the best counter.
    /// </summary>
    string ShowBest()
    {
        scene.Screen.Set1stTime();
        scene.Screen.gameObject.SetActive(false);
        scene.Screen.gameObject.SetActive(true);
        return Scene.Digits(scene.Best);
    }

    [Fact]
    public void BoardSpawnsTenByTenTilesThatStartEmpty()
    {
        // During these two frames the grid spawns its tiles and logs the Main screen to analytics.
        Assert.Contains("analytics: screen Main", Output(() => scene.Run(0.1f)));
        Assert.Equal(100, GridManager.Tiles.Cast<Tile>().Distinct().Count());
        Assert.Equal((3f, 7f), (At(3, 7).transform.position.x, At(3, 7).transform.position.y));
        Assert.Equal(("RootTile", 100), (At(3, 7).transform.parent.gameObject.name, At(3, 7).transform.parent.childCount));
        Assert.All(GridManager.Tiles.Cast<Tile>(), tile => Assert.Null(tile.GetSpr()));
        Assert.Equal(0f, At(3, 7).GetComponent<_2dxFX_GrayScale>()._EffectAmount);
        // One handler for each of the 100 tiles.
        Assert.Equal(100, scene.Manager.ClearCheckFull.GetInvocationList().Length);
    }

    [Fact]
    public void RowAndColumnClearTogetherFor40PointsAfterTheFade()
    {
        scene.Run(0.1f);
        for (int i = 0; i < 10; ++i)
        {
            At(i, 0).SetImage(scene.Block);
            At(0, i).SetImage(scene.Block);
        }
        // Row 0 and column 0 share (0,0), so 10 + 10 - 1 = 19 tiles clear and 19 bubbles appear;
        // (5,5) is on no full line.
        At(5, 5).SetImage(scene.Block);
        Assert.Contains("sound: set", Output(scene.Grid.CheckFull));
        Assert.Equal(40, scene.Manager.GetScore());
        Assert.Equal(19, UnityEngine.Object.FindObjectsOfType<ParticleEffect>().Length);
        // Cleared tiles lose their flags at once while still showing their sprite.
        Assert.False(At(0, 0).isHaveImage || At(0, 0).isAllowToClear);

        // After 0.9 s the sprite is still shown, faded to about alpha 0.1; by 1.05 s it is gone
        // and alpha is back to 1.
        scene.Run(0.9f);
        Assert.Same(scene.Block, At(0, 0).GetSpr());
        Assert.InRange(At(0, 0).GetComponent<SpriteRenderer>().color.a, 0.05f, 0.15f);
        // A tile on a clearing line can take a new sprite during the fade and keeps it at full
        // alpha.
        At(4, 0).SetImage(scene.Piece);
        scene.Run(0.15f);
        Assert.Equal((scene.Piece, 1f), (At(4, 0).GetSpr(), At(4, 0).GetComponent<SpriteRenderer>().color.a));
        Assert.Null(At(0, 0).GetSpr());
        Assert.Null(At(9, 0).GetSpr());
        Assert.Null(At(0, 9).GetSpr());
        Assert.Equal(1f, At(0, 0).GetComponent<SpriteRenderer>().color.a);
        Assert.True(At(5, 5).isHaveImage);

        // Every line was emptied, so a second check finds none and the score stays 40.
        scene.Grid.CheckFull();
        Assert.Equal(40, scene.Manager.GetScore());
    }

    [Fact]
    public void NoFullLineAddsNothing()
    {
        scene.Run(0.1f);
        for (int i = 0; i < 9; ++i)
            At(i, 0).SetImage(scene.Block);
        // Nine of ten tiles: nothing is printed and nothing changes.
        Assert.Empty(Output(scene.Grid.CheckFull));
        Assert.Equal(0, scene.Manager.GetScore());
        Assert.True(At(0, 0).isHaveImage);
    }

    [Fact]
    public void PreviewShowsTheLinesAGhostWouldFillAndScoresNothing()
    {
        scene.Run(0.1f);
        // Row 0 and column 0 miss only (0,0), where the ghost goes.
        for (int i = 1; i < 10; ++i)
        {
            At(i, 0).SetImage(scene.Block);
            At(0, i).SetImage(scene.Block);
        }
        GridManager.DrawGhost(0, 0, scene.Piece);
        Assert.Equal(scene.Manager.GetNotAbleClr(), At(0, 0).GetComponent<SpriteRenderer>().color);
        // The preview paints both lines the ghost would fill with its sprite, but marks nothing to
        // clear and scores nothing.
        scene.Grid.CheckFullGhost(scene.Piece);
        Assert.Same(scene.Piece, At(9, 0).GetSpr());
        Assert.Same(scene.Piece, At(0, 9).GetSpr());
        Assert.Null(At(1, 1).GetSpr());
        Assert.DoesNotContain(GridManager.Tiles.Cast<Tile>(), tile => tile.isAllowToClear);
        Assert.Equal(0, scene.Manager.GetScore());

        // ClearGhost empties only the ghost tile; the previewed line tiles keep Piece until
        // ClearCheckFull restores Block.
        GridManager.ClearGhost();
        Assert.Null(At(0, 0).GetSpr());
        Assert.False(At(0, 0).isDrawGhost);
        Assert.Equal(scene.Manager.GetAbleClr(), At(0, 0).GetComponent<SpriteRenderer>().color);
        scene.Manager.ClearCheckFull();
        Assert.Same(scene.Block, At(9, 0).GetSpr());
    }

    [Fact]
    public void ClearTileEmptiesTheBoard()
    {
        scene.Run(0.1f);
        At(2, 3).SetImage(scene.Block);
        GridManager.DrawGhost(4, 4, scene.Piece);
        scene.Grid.ClearTile();
        Assert.All(GridManager.Tiles.Cast<Tile>(), tile => Assert.False(tile.GetSpr() != null || tile.isHaveImage || tile.isDrawGhost));
    }

    [Fact]
    public void PositionsRoundAndInsideBorderTruncates()
    {
        // 2.6 rounds to 3 and 7.4 to 7.
        Vector2 v = GridManager.roundVec2(new Vector2(2.6f, 7.4f));
        Assert.Equal((3f, 7f), (v.x, v.y));
        // -0.5 still counts as inside, since truncation takes it to 0, while 10 and -1 fall
        // outside.
        Assert.True(GridManager.insideBorder(new Vector2(-0.5f, 9f)));
        Assert.False(GridManager.insideBorder(new Vector2(10f, 0f)));
        Assert.False(GridManager.insideBorder(new Vector2(0f, 10f)));
        Assert.False(GridManager.insideBorder(new Vector2(-1f, 0f)));
    }

    [Fact]
    public void ScoreCounterRedrawsWhenTheScoreChanges()
    {
        Assert.Equal("0", Scene.Digits(scene.Score));
        scene.Manager.AddScore(40);
        // One frame is enough for the counter to redraw.
        scene.Run(0.05f);
        Assert.Equal("40", Scene.Digits(scene.Score));
    }

    [Fact]
    public void BestScoreIsKeptAndShown()
    {
        // The file outlives runs, so it is deleted to start with no best score.
        PlayerPrefs.DeleteAll();
        Assert.Equal("0", ShowBest());
        scene.Manager.AddScore(40);
        Assert.Equal(40, PlayerPrefs.GetInt("score"));
        // A stored best above the score is kept; only the first four of its six digits fit the
        // four images.
        PlayerPrefs.SetInt("score", 123456);
        scene.Manager.AddScore(40);
        Assert.Equal(123456, PlayerPrefs.GetInt("score"));
        Assert.Equal("1234", ShowBest());
    }

    [Fact]
    public void StartScreenShowsStartFirstThenGameOver()
    {
        Assert.Equal("Start", scene.Panels());
        ShowBest();
        Assert.Equal("GameOver YourScore", scene.Panels());
    }

    [Fact]
    public void TilesTurnGreyOnlyAfterGameOver()
    {
        // Tiles stay at 0 during play; after game over the amount rises by about 2 per second,
        // reaching 0.5 after 0.25 s and staying within 1 to 1.11 a second later.
        scene.Run(0.5f);
        var gray = At(0, 0).GetComponent<_2dxFX_GrayScale>();
        Assert.Equal(0f, gray._EffectAmount);
        scene.Manager.SetGameState(GameState.GameOver);
        scene.Run(0.25f);
        Assert.Equal(0.5f, gray._EffectAmount, 3);
        scene.Run(1f);
        Assert.InRange(gray._EffectAmount, 1f, 1.11f);
    }

    [Fact]
    public void BubbleSortsAndRecyclesAfterItsLifetimeEachTimeItIsUsed()
    {
        // Spawning from the inactive template instantiates an active copy that carries its
        // Renderer and ParticleEffect.
        GameObject bubble = scene.Bubble.Spawn(new Vector3(1f, 2f, 0f));
        var renderer = bubble.GetComponent<Renderer>();
        Assert.Equal(("Bubble", 5), (renderer.sortingLayerName, renderer.sortingOrder));
        for (int use = 0; use < 2; ++use)
        {
            // Still active 0.6 s after spawning and recycled by 0.9 s, after which the next Spawn
            // hands back the same object.
            scene.Run(0.6f);
            Assert.True(bubble.activeSelf);
            scene.Run(0.3f);
            Assert.False(bubble.activeSelf);
            Assert.Same(bubble, scene.Bubble.Spawn(new Vector3(3f, 4f, 0f)));
        }
    }
}
