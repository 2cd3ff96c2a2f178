/*
 * Shows the best score saved under the "score" key as digit sprites, one per child Image, or 0 if
 * none is saved, each time the object is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScoreBestCounter : MonoBehaviour
{
    void OnEnable()
    {
        ShowNumber();
    }

    void ShowNumber()
    {
        string Scr = PlayerPrefs.HasKey("score")==false?"0": PlayerPrefs.GetInt("score").ToString();

        // Digits fill children from the left and unused children turn transparent, e.g. 120 with
        // five children shows 1, 2, 0 and hides the last two.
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
            // With more digits than children, only the leading digits are drawn.
            for (int i = 0; i < transform.childCount; ++i)
            {
                transform.GetChild(i).GetComponent<Image>().color = new Color(1f, 1f, 1f, 1f);
                transform.GetChild(i).GetComponent<Image>().sprite = GameManager.Ins.GetNumberspr(int.Parse(Scr[i].ToString()));

            }
        }
    }
}
