/*
 * Holds the 10 by 10 board of Tile components in a static array that other classes share, builds
 * it on Start, and finds full rows and columns. After a piece is placed, CheckFull flags every
 * full line, scores them and clears the flagged tiles. DrawGhost, CheckFullGhost and ClearGhost
 * preview where a piece not yet placed would land and which lines it would complete. Spawn must
 * run before any other method reads Tiles.
 */
using DG.Tweening;
using UnityEngine;


public class GridManager : MonoBehaviour
{

    public static int Width=10;
    public static int Height=10;
    /// <summary>
    /// Tiles is sized from Width and Height when the class is first used, so changing those fields
    /// later does not resize it; entries stay null until Spawn runs.
    /// </summary>
    public static Tile[,] Tiles = new Tile[Width, Height];
    public static bool isDrawed = false;
    /// <summary>
    /// Counts the full lines found in the current CheckFull pass; Clear turns the count into points
    /// and resets it to zero.
    /// </summary>
    private int score=0;
    public GoogleAnalyticsV4 googleAnanytics;

    [SerializeField]
    GameObject TileObj;
    [SerializeField]
    Transform RootTile;

    // Use this for initialization
    void Start()
    {
        Spawn();
        googleAnanytics.LogScreen("Main");
    }



    public static Vector2 roundVec2(Vector2 v)
    {
        // Snaps each axis to the nearest whole number, e.g. (2.6, 3.4) becomes (3, 3).
        return new Vector2(Mathf.Round(v.x), Mathf.Round(v.y));
    }

    public static bool insideBorder(Vector2 pos)
    {
        // The int casts drop the fraction, so an x of 9.6 counts as column 9 and is inside.
        return ((int)pos.x >= 0 && (int)pos.x < Width && (int)pos.y >= 0 && (int)pos.y < Height);
    }

    void Spawn()
    {
        // Index [i, j] holds the tile spawned at position (i, j), so grid coordinates map straight
        // to array indices.
        for (int i = 0; i < Width; ++i)
            for (int j = 0; j < Height; ++j)
            {
                GameObject go = TileObj.Spawn(new Vector2(i, j));
                go.transform.SetParent(RootTile);
                Tiles[i, j] = go.GetComponent<Tile>();
            }
    }


    bool isRowFull(int y)
    {
        for (int x = 0; x < Width; ++x)
        {
            if (!Tiles[x, y].isHaveImage)
                return false;
        }
        return true;
    }
    bool isCollumFull(int x)
    {
        for (int y = 0; y < Height; ++y)
        {
            if (!Tiles[x, y].isHaveImage)
                return false;

        }
        return true;
    }

    bool isRowFullWithGhost(int y)
    {
        for (int x = 0; x < Width; ++x)
        {
            // A cell counts toward a full line if it has a placed piece or a ghost preview.
            if (!Tiles[x, y].isHaveImage && !Tiles[x, y].isDrawGhost)
                return false;
        }
        return true;
    }
    bool isCollumFullWithGhost(int x)
    {
        for (int y = 0; y < Height; ++y)
        {
            if (!Tiles[x, y].isHaveImage && !Tiles[x, y].isDrawGhost)
                return false;
        }
        return true;
    }

    void SetClearRow(int i)
    {
        for (int x = 0; x < Width; ++x)
        {
            Tiles[x, i].isAllowToClear = true;
        }
        // Each full line adds one, even when it crosses another full line.
        ++score;
    }

    void CheckFullRow(int i, Sprite spr)
    {
        for (int x = 0; x < Width; ++x)
        {
            // Only the shown sprite changes; the tile keeps CurrentSpr, so ReTurnOriSpr can undo
            // the preview.
            Tiles[x, i].SetCheckFullIMG(spr);
        }
    }
    void CheckFullCollum(int i, Sprite spr)
    {
        for (int y = 0; y < Height; ++y)
        {
            Tiles[i, y].SetCheckFullIMG(spr);
        }
    }

    public static void DrawGhost(int x, int y, Sprite img)
    {
        // This SetImage overload marks the tile as a ghost but not as filled, so isRowFull still
        // ignores it.
        Tiles[x, y].SetImage(img, GameManager.Ins.GetNotAbleClr());
    }

    public static void ClearGhost()
    {
         for (int x = 0; x < Width; ++x)
            for (int y = 0; y < Height; ++y)
            {
                if (Tiles[x,y].isDrawGhost)
                {
                    Tiles[x, y].clearGhost();
                }
            }
    }
    void SetClearCollum(int i)
    {
        for (int y = 0; y < Height; ++y)
        {
            Tiles[i, y].isAllowToClear = true;
        }
        ++score;
    }
    public void CheckFull()
    {
        // Rows and columns are all flagged before anything clears, so a cell where a full row
        // meets a full column counts in both lines and the whole cross clears together.
        for (int y = 0; y < Height; ++y)
        {
            if (isRowFull(y))
                SetClearRow(y);
        }
        for (int x = 0; x < Width; ++x)
        {
            if (isCollumFull(x))
                SetClearCollum(x);
        }
        Clear();
    }

    public void CheckFullGhost(Sprite Spr)
    {
        for (int y = 0; y < Height; ++y)
        {
            if (isRowFullWithGhost(y))
                CheckFullRow(y, Spr);
        }
        for (int x = 0; x < Width; ++x)
        {
            if (isCollumFullWithGhost(x))
                CheckFullCollum(x, Spr);
        }
    }

    public void ClearTile()
    {
        for (int x=0; x<Width; ++x)
        {
            for(int y=0; y<Height; ++y)
            {
                Tiles[x, y].Clear();
            }
        }
    }

    void Clear()
    {
        if (score != 0)
        {
            // Points grow with the square of the line count: one line gives 10, two at once give
            // 2*2*10 = 40, three give 90.
            GameManager.Ins.AddScore(score*score * 10);
            AudioAssistant.Shot("set");
        }
        for (int x = 0; x < Width; ++x)
            for (int y = 0; y < Height; ++y)
            {
                // ClearWithScore resets the tile's flags at once and fades it out over one second.
                if (Tiles[x, y].isAllowToClear)
                    Tiles[x, y].ClearWithScore();
            }
        // Reset so the next CheckFull pass counts from zero.
        score = 0;
    }
}
