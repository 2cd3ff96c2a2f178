/*
 * Manages one board cell: its sprite, its colour, and three flags the grid reads for the filled,
 * flagged-to-clear and ghost-preview states. Placing a piece sets both the sprite and CurrentSpr.
 * A ghost or full-line preview changes only the shown sprite, which clearGhost or the
 * ClearCheckFull event puts back. A cell clears either at once or with a one-second fade, and it
 * turns grey after game over.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class Tile : MonoBehaviour
{
    public bool isHaveImage;
    public bool isAllowToClear;
    public bool isDrawGhost;


    private _2dxFX_GrayScale gray;
    private SpriteRenderer mySpr;
    /// <summary>
    /// Sprite of the placed piece, kept apart from the shown sprite so a preview can be undone.
    /// </summary>
    private Sprite CurrentSpr;

    private int colorID = -1;

    // Use this for initialization
    void Start()
    {
        isHaveImage = false;
        mySpr = GetComponent<SpriteRenderer>();
        gray = GetComponent<_2dxFX_GrayScale>();
        gray._EffectAmount = 0f;

        CheckNoneSpr();
        // The subscription lets every full-line preview be undone when GameManager raises
        // ClearCheckFull.
        GameManager.Ins.ClearCheckFull += ReTurnOriSpr;
    }

    // Update is called once per frame
    void Update()
    {
        // Grayscale rises by 2 per second and reaches full grey about half a second into game
        // over.
        if (GameManager.Ins.GetGameState() == GameState.GameOver
            && gray._EffectAmount < 1f)
            gray._EffectAmount += 2f * Time.deltaTime;
        
        
    }

    public Sprite GetSpr()
    {
        return mySpr.sprite;
    }
    void CheckNoneSpr()
    {
        if (isHaveImage == true)
            return;
        mySpr.sprite = null;
    }

    public void Clear()
    {
        mySpr.sprite=null;
        isHaveImage = false;
        isAllowToClear = false;
        isDrawGhost = false;
        CurrentSpr = null;
        gray._EffectAmount = 0f;
    }
    public void ClearWithScore()
    {
        StartCoroutine(IClear());
    }
    IEnumerator IClear()
    {
        // The flags drop before the fade, so the grid treats the cell as empty at once.
        isHaveImage = false;
        isAllowToClear = false;
        isDrawGhost = false;

        var targetColor = mySpr.color;
        targetColor.a = 0;
        mySpr.DOColor(targetColor, 1);

        SpawnScore();
        yield return new WaitForSeconds(1.00f);

        // Opacity returns as the sprite is removed, so the next piece placed here starts fully
        // visible.
        targetColor.a = 1;
        mySpr.color = targetColor;
        mySpr.sprite = null;
        CurrentSpr = null;
        gray._EffectAmount = 0f;
    }
    public void SetImage(Sprite img)
    {
        // Stops a clear still fading this cell, so the new piece keeps its sprite and colour.
        StopAllCoroutines();
        mySpr.DOKill();
        mySpr.color = GameManager.Ins.GetAbleClr();
        mySpr.sprite = img;
        CurrentSpr = img;
        isHaveImage = true;
    }

    void SpawnScore()
    {
        GameManager.Ins.GetBubble().Spawn(transform.position);
    }

    public void SetCheckFullIMG(Sprite spr)
    {
        mySpr.sprite = spr;
        colorID = GameManager.Ins.GetColorID(spr);
    }

    void ReTurnOriSpr()
    {
        // For a cell with only a ghost, CurrentSpr is null, so the preview sprite is removed.
        if (mySpr.sprite == CurrentSpr)
            return;
        mySpr.sprite = CurrentSpr;
    }

    public void SetImage(Sprite img, Color clr)
    {
        // Ghost overload: isHaveImage and CurrentSpr stay unchanged, so the cell still counts as
        // empty for scoring.
        mySpr.sprite = img;
        mySpr.color = clr;
        isDrawGhost = true;
    }
    public void clearGhost()
    {
        mySpr.sprite = null;
        mySpr.color = GameManager.Ins.GetAbleClr();
        isDrawGhost = false;
    }

}
