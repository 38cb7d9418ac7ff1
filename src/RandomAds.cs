/*
 * Each time the object is enabled, hides every entry in Ads and shows one chosen at random.
 */
using UnityEngine;

public class RandomAds : MonoBehaviour
{
    public GameObject[] Ads;

    void OnEnable()
    {
        int r = Random.Range(0, Ads.Length);

        for (int i = 0; i < Ads.Length; i++)
        {
            Ads[i].SetActive(false);
        }
        Ads[r].SetActive(true);
    }
}
