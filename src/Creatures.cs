using System.Collections;
using UnityEngine;

/// <summary>
/// The neutral creature in the middle of the board. It walks from side to side and blocks bullets
/// until its hits run out.
/// </summary>
public class Creatures : MonoBehaviour
{
    public int Defence;
    public float DamageReduce;
    public int HitCount = 5;                                //버틸 수 있는 타격 수
    public UILabel HitLabel;

    int hits;
    float walkSpeed = 3f;
    int direction = 1;

    void OnEnable()
    {
        hits = HitCount;
        HitLabel.text = hits.ToString();
    }

    void Update()
    {
        float x = transform.position.x + direction * walkSpeed * Time.deltaTime;
        if (Mathf.Abs(x) >= 4f)
        {
            direction = -direction;
        }
        transform.position = new Vector3(x, transform.position.y, transform.position.z);
    }

    public void Slowed(float seconds, float fraction)
    {
        StartCoroutine(Slow(seconds, fraction));
    }

    IEnumerator Slow(float seconds, float fraction)
    {
        float change = walkSpeed * fraction;
        walkSpeed -= change;
        yield return new WaitForSeconds(seconds);
        walkSpeed += change;
    }

    /// <summary>
    /// A static hit counts twice. With no hits left the creature leaves the board.
    /// </summary>
    public void Damaged(bool stattik)
    {
        hits -= stattik ? 2 : 1;
        HitLabel.text = hits.ToString();

        if (hits <= 0)
        {
            gameObject.SetActive(false);
        }
    }
}
