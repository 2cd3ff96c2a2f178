/*
 * Draws the current game score as digit sprites across its child Image objects, when enabled and
 * on any frame where the score differs from the last value drawn.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScoreCounter : MonoBehaviour
{

    /// <summary>
    /// Last score drawn; it stays -1 until ShowNumber first runs.
    /// </summary>
    private int counter=-1;

    // Update is called once per frame
    void Update()
    {
        if (counter == GameManager.Ins.GetScore())
            return;
        ShowNumber();
    }

    private void OnEnable()
    {
        ShowNumber();
    }

    void ShowNumber()
    {
        string Scr = GameManager.Ins.GetScore().ToString();

        // Leading children get the digits left to right and the rest become transparent, e.g. 45
        // with four children hides the last two.
        if (Scr.Length <= transform.childCount)
        {
            for (int i = 0; i < Scr.Length; ++i)
            {
                transform.GetChild(i).GetComponent<Image>().color = new Color(1f, 1f, 1f, 1f);
                transform.GetChild(i).GetComponent<Image>().sprite = GameManager.Ins.GetNumberspr(int.Parse(Scr[i].ToString()));

            }
            for (int i = Scr.Length; i < transform.childCount; ++i)
            {
                transform.GetChild(i).GetComponent<Image>().color = new Color(0f, 0f, 0f, 0f);
            }

        }
        else
        {
            for (int i = 0; i < transform.childCount; ++i)
            {
                transform.GetChild(i).GetComponent<Image>().color = new Color(1f, 1f, 1f, 1f);
                transform.GetChild(i).GetComponent<Image>().sprite = GameManager.Ins.GetNumberspr(int.Parse(Scr[i].ToString()));

            }
        }
        // Storing the drawn value lets Update skip frames where the score is unchanged.
        counter = GameManager.Ins.GetScore();
    }
}
