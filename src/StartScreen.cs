/*
 * Chooses which panels show when this screen is enabled: the start panel until Set1stTime is
 * called, then the game-over and score panels.
 */
using UnityEngine;
using DG.Tweening;

public class StartScreen : MonoBehaviour
{
    [SerializeField]
    Transform Start;
    [SerializeField]
    Transform GameOver;
    [SerializeField]
    Transform YourScore;

    private bool is1stTime;
    // Use this for initialization
    void Awake()
    {
        is1stTime = true;
    }

    private void OnEnable()
    {
        // All three panels are hidden first, so only the chosen set stays visible.
        Start.gameObject.SetActive(false);
        GameOver.gameObject.SetActive(false);
        YourScore.gameObject.SetActive(false);
        if(is1stTime)
            Start.gameObject.SetActive(true);
        else
        {
            GameOver.gameObject.SetActive(true);
            YourScore.gameObject.SetActive(true);
        }
    }
    public void Set1stTime()
    {
        is1stTime = false;
    }

    public bool Get1stTime()
    {
        return is1stTime;
    }
}
