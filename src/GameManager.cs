using UnityEngine;

public enum GameState
{
    Playing,
    GameOver
}

/// <summary>
/// Holds the score, the game's state and the sprites and colours that the tiles and counters share.
/// </summary>
public class GameManager : MonoBehaviour
{
    public static GameManager Ins;

    /// <summary>
    /// Invoked by the caller when a preview ends, so each tile gets its placed sprite back.
    /// </summary>
    public System.Action ClearCheckFull;

    [SerializeField]
    Sprite[] numberSprites;
    [SerializeField]
    Sprite[] blockSprites;
    [SerializeField]
    GameObject bubble;
    [SerializeField]
    Color ableClr;
    [SerializeField]
    Color notAbleClr;

    private int score = 0;
    private GameState gameState = GameState.Playing;

    void Awake()
    {
        Ins = this;
    }

    public int GetScore()
    {
        return score;
    }

    public void AddScore(int add)
    {
        score += add;
        // The best score is kept for ScoreBestCounter.
        if (score > PlayerPrefs.GetInt("score"))
            PlayerPrefs.SetInt("score", score);
    }

    public Sprite GetNumberspr(int number)
    {
        return numberSprites[number];
    }

    public GameObject GetBubble()
    {
        return bubble;
    }

    public int GetColorID(Sprite spr)
    {
        return System.Array.IndexOf(blockSprites, spr);
    }

    public Color GetAbleClr()
    {
        return ableClr;
    }

    public Color GetNotAbleClr()
    {
        return notAbleClr;
    }

    public GameState GetGameState()
    {
        return gameState;
    }

    public void SetGameState(GameState state)
    {
        gameState = state;
    }
}
