using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the stack of open panels. It is static, so it outlives a scene load: after a restart's
/// reload, SoloGameStart and PVPGameStart pop the panel that was on top when restart was chosen.
/// </summary>
public class UIManager : MonoBehaviour
{
    public static UIManager uiManager;
    public static List<GameObject> loadedObjects = new List<GameObject>();

    public GameObject Victory_Panel;
    public GameObject Victory_ButtonPanel;
    public GameObject Victory_Reward;
    public GameObject Defeat_Panel;
    public GameObject GameOver_Panel;                       //PVP 종료
    public GameObject Pause_Panel;                          //일시정지

    public UILabel[] SoloModeShopLabels;
    public UILabel txt_Gold;                                //보유 골드

    void Awake()
    {
        uiManager = this;
    }

    void Update()
    {
        txt_Gold.text = PlayerData.Gold.ToString();
    }

    public void OpenPanel(GameObject panel)                 //패널 열기
    {
        panel.SetActive(true);
        loadedObjects.Add(panel);
    }

    public void ClosePanel()                                //맨 위 패널 닫기
    {
        loadedObjects[loadedObjects.Count - 1].SetActive(false);
        loadedObjects.RemoveAt(loadedObjects.Count - 1);
    }

    /// <summary>
    /// GameEngine.Update stops time while bPause is raised.
    /// </summary>
    public void Pause()                                     //일시정지
    {
        GameEngine.bPause = true;
        OpenPanel(Pause_Panel);
    }

    public void Resume()                                    //계속하기
    {
        GameEngine.bPause = false;
        ClosePanel();
    }
}
