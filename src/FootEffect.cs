/*
 * Plays a 16-frame animation on the child renderer's material by stepping its _Frame float from 0
 * to 15, spaced so the whole run lasts the duration given to StartEffect; restarting stops any run
 * in progress first.
 */
using System.Collections;
using UnityEngine;

public class FootEffect : MonoBehaviour
{
    Material mat;
    float interval;

    void Awake()
    {
        mat = GetComponentInChildren<Renderer>().material;
    }

    public void StartEffect(float duration)
    {
        interval = duration / 16f;
        StopCoroutine("OnStartEffect");
        StartCoroutine("OnStartEffect");
    }

    IEnumerator OnStartEffect()
    {
        for (int i = 0; i < 16; ++i)
        {
            mat.SetFloat("_Frame", i);

            yield return new WaitForSeconds(interval);
        }
    }

}
