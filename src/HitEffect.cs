using System.Collections;
using UnityEngine;

/// <summary>
/// On the HitEffect prefab: switches itself off after a short time so GameEngine.HitEffectPool can
/// reuse it.
/// </summary>
public class HitEffect : MonoBehaviour
{
    void OnEnable()
    {
        StartCoroutine(InActive());
    }

    IEnumerator InActive()
    {
        yield return new WaitForSeconds(0.3f);
        gameObject.SetActive(false);
    }
}
