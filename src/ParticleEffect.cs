/*
 * Applies the set sorting layer and order to the particle renderer on each enable and, when
 * killAfterLifetime is set, recycles the object after the particles finish.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(ParticleSystem))]
public class ParticleEffect : MonoBehaviour
{
    private ParticleSystem ps;

    public string sortingLayer;
    public int sortingOrder;
    public bool killAfterLifetime = true;

    void OnEnable()
    {
        ps = GetComponent<ParticleSystem>();
        ps.GetComponent<Renderer>().sortingLayerName = sortingLayer;
        ps.GetComponent<Renderer>().sortingOrder = sortingOrder;
        if (killAfterLifetime)
            StartCoroutine("Kill");
    }

    IEnumerator Kill()
    {
        // Adding start lifetime to duration lets the last emitted particles die out before
        // recycling.
        yield return new WaitForSeconds(ps.duration + ps.startLifetime);

        gameObject.Recycle();
    }
}
