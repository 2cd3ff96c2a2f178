/*
 * Drives one scripted game on the console. Each "x,y" argument is rounded to a cell, previewed as
 * a ghost together with the lines it would fill, then placed and scored. After the last argument
 * the game is ended, so the start screen shows the best score and the tiles turn grey.
 */
using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Plays the engine's part: builds the scene, places the cells given as "x,y" and runs the frames.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        var scene = new Scene();
        // Two frames of 0.05 s, after which the tests find the grid's tiles spawned, so Tiles can
        // be read below.
        scene.Run(0.1f);
        Console.WriteLine("panels: " + scene.Panels());
        // Marking the first showing done and hiding the screen means that showing it again at game
        // over gives the GameOver and YourScore panels instead of Start, as the tests check.
        scene.Screen.Set1stTime();
        scene.Screen.gameObject.SetActive(false);

        foreach (string arg in args)
        {
            // An argument without a comma or with a non-number throws here and ends the run.
            string[] xy = arg.Split(',');
            Vector2 pos = GridManager.roundVec2(new Vector2(float.Parse(xy[0], CultureInfo.InvariantCulture),
                float.Parse(xy[1], CultureInfo.InvariantCulture)));
            int x = (int)pos.x, y = (int)pos.y;
            if (!GridManager.insideBorder(pos) || GridManager.Tiles[x, y].isHaveImage)
            {
                Console.WriteLine(arg + " does not fit");
                continue;
            }
            GridManager.DrawGhost(x, y, scene.Piece);
            scene.Grid.CheckFullGhost(scene.Piece);
            Console.WriteLine("preview " + arg + ":\n" + Scene.Board());
            // The ghost is cleared and ClearCheckFull invoked so the previewed line tiles get
            // their placed sprites back before the real placement.
            GridManager.ClearGhost();
            scene.Manager.ClearCheckFull();
            GridManager.Tiles[x, y].SetImage(scene.Block);
            scene.Grid.CheckFull();
            // 22 frames, longer than the roughly one-second clear fade timed in the tests, so the
            // next preview sees the cleared board.
            scene.Run(1.1f);
        }
        Console.WriteLine("board:\n" + Scene.Board());
        Console.WriteLine("score: " + Scene.Digits(scene.Score));

        scene.Manager.SetGameState(GameState.GameOver);
        scene.Screen.gameObject.SetActive(true);
        scene.Run(0.5f);
        Console.WriteLine("panels: " + scene.Panels());
        Console.WriteLine("best: " + Scene.Digits(scene.Best));
        Console.WriteLine("grey: " + GridManager.Tiles[0, 0].GetComponent<_2dxFX_GrayScale>()._EffectAmount);
    }
}
