using UnityEngine;

/// <summary>
/// The computer-run enemy of Solo, on each prefab of GameEngine.Enemy_Ezreal. It fights like a
/// Player, moves toward Player_1 and fires at it while the stage runs.
/// </summary>
public class Enemy : Player
{
    float fireTimer;

    /// <summary>
    /// The stats grow with GameEngine.StageLevel, unless ContinueGame asked to keep them.
    /// </summary>
    public override void StartSetting()
    {
        if (!GameEngine.bPreventEnemyItemSetting)
        {
            int stage = GameEngine.StageLevel - 1;
            Attack = (int)(baseAttack + stage * 4);
            Defence = (int)(baseDefence + stage * 3);
            HPMax = (int)(baseHP + stage * 40);
            Speed = baseSpeed * (1 + stage * 0.05f);
        }
        GameEngine.bPreventEnemyItemSetting = false;
        fireTimer = 1f;

        base.StartSetting();
    }

    void Update()
    {
        if (!GameEngine.bGameStart)
            return;

        float target = GameEngine.Player_1.transform.position.x;
        float x = transform.position.x;
        float step = moveSpeed * Time.deltaTime;
        x = Mathf.Abs(target - x) <= step ? target : x + (target > x ? step : -step);
        transform.position = new Vector3(x, transform.position.y, transform.position.z);

        fireTimer -= Time.deltaTime;
        if (fireTimer <= 0)
        {
            Fire();
            fireTimer = 0.1f / Speed;
        }
    }

    /// <summary>
    /// The kill is counted and saved, the stage is cleared and the victory panel shows.
    /// </summary>
    protected override void Dead()
    {
        gameObject.SetActive(false);

        PlayerData.TotalKill++;
        PlayerPrefs.SetInt("TotalKill", PlayerData.TotalKill);

        GameEngine.engine.StageClear();
        UIManager.uiManager.OpenPanel(UIManager.uiManager.Victory_Panel);
    }
}
