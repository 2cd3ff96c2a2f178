using UnityEngine;

public class ScoreImage : MonoBehaviour
{
    Sprite[] imageNumber;
}
