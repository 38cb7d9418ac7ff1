using System.Collections;
using UnityEngine;

/// <summary>
/// One fighter on the board, on each player prefab Ezreal_n. Bullet reads and writes the item state
/// below; SkillButtons fire Q and E.
/// </summary>
public class Player : MonoBehaviour
{
    /// <summary>
    /// The OwnedSpecialItem index of the static item, whose charge Charging() brings back.
    /// </summary>
    public const int StaticItem = 12;

    public float baseAttack = 30;                           //기본 공격력
    public float baseDefence;                               //기본 방어력
    public float baseHP = 100;                              //기본 체력
    public float baseSpeed = 0.15f;                         //기본 공속

    public int Attack;
    public int Defence;
    public int HPMax;
    public float Speed;
    /// <summary>
    /// Chance of a critical hit, in percent.
    /// </summary>
    public int Crit;
    public int CurrentHP;
    public string skinName;

    public bool[] OwnedSpecialItem = new bool[37];          //보유한 특수 아이템
    public bool bAddDamage;
    public int nAddAttackStack;
    public bool bChargingStatic;
    public bool bThornsDamage;
    public bool bDominic;
    public bool bShield;
    public int shield;
    public int ShieldMax;
    public float LifeSteal;
    public float Pierce;
    public float DamageReduce;

    public GameObject StattikHit_Effect;
    public GameObject StaticEffect;
    public GameObject SheenEffect_L;
    public GameObject SheenEffect_R;
    public GameObject BansheeEffect;
    public UILabel HPLabel;                                 //체력 표시

    public bool Q_SkillAvailable = true;
    public bool E_SkillAvailable = true;

    protected float moveSpeed = 3f;                         //이동 속도
    const float BlinkDistance = 2f;
    const float EdgeX = 4f;

    void Awake()
    {
        Attack = (int)baseAttack;
        Defence = (int)baseDefence;
        HPMax = (int)baseHP;
        Speed = baseSpeed;
    }

    public virtual void StartSetting()
    {
        CurrentHP = HPMax;
        shield = 0;
        bShield = false;
        Q_SkillAvailable = true;
        E_SkillAvailable = true;
        HPStatus();
    }

    /// <summary>
    /// The shield takes the damage first, then HP. At 0 HP the unit dies.
    /// </summary>
    public void Damaged(int damage, bool crit, bool magic)
    {
        GameEngine.engine.LabelPool(crit, false, false, magic, damage, transform.position, 0);

        if (bShield)
        {
            int absorbed = Mathf.Min(shield, damage);
            shield -= absorbed;
            damage -= absorbed;
            bShield = shield > 0;
        }

        CurrentHP -= damage;
        HPStatus();

        if (CurrentHP <= 0 && gameObject.activeSelf)
        {
            Dead();
        }
    }

    /// <summary>
    /// In Solo the death is counted and saved and the defeat panel shows; in PVP the match ends.
    /// </summary>
    protected virtual void Dead()
    {
        gameObject.SetActive(false);
        GameEngine.engine.GameOver();

        if (GameEngine.Mode == GameEngine.GameMode.Solo)
        {
            PlayerData.TotalDead++;
            PlayerPrefs.SetInt("TotalDead", PlayerData.TotalDead);
            UIManager.uiManager.OpenPanel(UIManager.uiManager.Defeat_Panel);
        }
        else
        {
            UIManager.uiManager.OpenPanel(UIManager.uiManager.GameOver_Panel);
        }
    }

    /// <summary>
    /// Lifesteal may add past HPMax, so CurrentHP is brought back within 0 and HPMax here.
    /// </summary>
    public void HPStatus()
    {
        if (CurrentHP > HPMax)
            CurrentHP = HPMax;
        if (CurrentHP < 0)
            CurrentHP = 0;

        HPLabel.text = CurrentHP + "/" + HPMax + (shield > 0 ? " +" + shield : "");
    }

    public void Slowed(float seconds, float fraction)
    {
        StartCoroutine(ChangeMoveSpeed(seconds, -fraction));
    }

    public void SpeedUp(float seconds, float fraction)
    {
        StartCoroutine(ChangeMoveSpeed(seconds, fraction));
    }

    IEnumerator ChangeMoveSpeed(float seconds, float fraction)
    {
        float change = moveSpeed * fraction;
        moveSpeed += change;
        yield return new WaitForSeconds(seconds);
        moveSpeed -= change;
    }

    public void AttackBuff(float seconds, float fraction)
    {
        StartCoroutine(ChangeAttack(seconds, fraction));
    }

    IEnumerator ChangeAttack(float seconds, float fraction)
    {
        int change = (int)(Attack * fraction);
        Attack += change;
        yield return new WaitForSeconds(seconds);
        Attack -= change;
    }

    /// <summary>
    /// Only a unit that owns the static item charges again, a few seconds after its charge is used.
    /// </summary>
    public void Charging()
    {
        if (OwnedSpecialItem[StaticItem])
        {
            StartCoroutine(ChargeStatic());
        }
    }

    IEnumerator ChargeStatic()
    {
        yield return new WaitForSeconds(3f);
        bChargingStatic = true;
        StaticEffect.SetActive(true);
    }

    public void Q_Skill()
    {
        Fire();
        GameEngine.QStack++;

        Q_SkillAvailable = false;
        StartCoroutine(QCooldown());
    }

    IEnumerator QCooldown()
    {
        yield return new WaitForSeconds(0.1f / Speed);
        Q_SkillAvailable = true;
    }

    /// <summary>
    /// Fires a pooled bullet straight at the other side: layer 8 shoots up on layer 9, layer 10 down
    /// on layer 11, and an enemy on layer 12 down on layer 13. The shooter is set before the bullet
    /// is switched on, because Bullet.OnEnable reads it.
    /// </summary>
    protected void Fire()
    {
        GameObject bullet = null;
        for (int i = 0; i < GameEngine.Bullets.Count; i++)
        {
            if (!GameEngine.Bullets[i].activeInHierarchy)
            {
                bullet = GameEngine.Bullets[i];
                break;
            }
        }

        if (bullet == null)
        {
            bullet = (GameObject)Instantiate(Resources.Load("Prefabs/Bullet"));
            bullet.SetActive(false);
            GameEngine.Bullets.Add(bullet);
        }

        Bullet b = bullet.GetComponent<Bullet>();
        if (this is Enemy)
            b.e = (Enemy)this;
        else
            b.p = this;

        b.Damage = Attack;
        b.bCrit = Random.Range(0, 100) < Crit;
        if (b.bCrit)
            b.Damage *= 2;

        bullet.layer = gameObject.layer + 1;
        b.Dir = new Vector2(0, gameObject.layer == 8 ? 1 : -1);
        bullet.transform.position = transform.position;
        bullet.SetActive(true);
    }

    /// <summary>
    /// A blink toward the side with more room, scaled by the move speed and kept on the board.
    /// </summary>
    public void E_Skill()
    {
        float x = transform.position.x;
        x += (x <= 0 ? 1 : -1) * BlinkDistance * moveSpeed / 3f;
        x = Mathf.Clamp(x, -EdgeX, EdgeX);
        transform.position = new Vector3(x, transform.position.y, transform.position.z);

        E_SkillAvailable = false;
        StartCoroutine(ECooldown());
    }

    IEnumerator ECooldown()
    {
        yield return new WaitForSeconds(3f);
        E_SkillAvailable = true;
    }
}
