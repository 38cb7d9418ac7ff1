using System.Collections;
using UnityEngine;

/// <summary>
/// A pooled number over a hit. GameEngine.LabelPool sets the fields and calls Setting; the label
/// switches itself off after a short time so the pool can reuse it.
/// </summary>
public class DamageLabel : MonoBehaviour
{
    public float Status;
    public bool bCritical;
    public bool bHeal;
    public bool bGold;
    public bool bMagicDamage;
    public int Type;

    public void Setting()
    {
        UILabel label = GetComponent<UILabel>();
        int value = (int)Status;

        if (bHeal)
        {
            label.text = "+" + value;
            label.color = new Color(0, 1, 0);
        }
        else if (bGold)
        {
            label.text = "+" + value;
            label.color = new Color(1, 0.85f, 0);
        }
        else
        {
            label.text = value.ToString();
            if (bCritical)
                label.color = new Color(1, 0.3f, 0);
            else if (bMagicDamage)
                label.color = new Color(0.6f, 0.3f, 1);
            else
                label.color = new Color(1, 1, 1);
        }

        StartCoroutine(Hide());
    }

    IEnumerator Hide()
    {
        yield return new WaitForSeconds(0.8f);
        gameObject.SetActive(false);
    }
}
