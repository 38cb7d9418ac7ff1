/*
 * Drives one player's pre-match panel: buying and selling items within a gold budget, summing item
 * stats into totals shown on labels, choosing among owned skins, and a two-step ready sequence.
 * Start copies gold from GameEngine, builds the owned-skin list and computes stats. Every buy or
 * sell recomputes the totals through CheckStatus. Once both players' ready flags are set,
 * StartGame finds the two panels by object name and spawns each player's skin prefab with that
 * panel's totals applied.
 */
using System.Collections.Generic;
using UnityEngine;

public class ReadyPanel : MonoBehaviour
{
    public int type;                                        //타입

    public GameObject ItemSelectEffect;                     //아이템 선택
    public GameObject Ready;                                //준비
    public GameObject SelectSkin;                           //스킨 선택중

    public UIGrid ItemListGrid;                             //선택리스트
    public UIGrid BuyListGrid;                              //구매한 리스트

    /// <summary>
    /// Fixed slots reused for purchases; a slot counts as free while its GameObject is inactive in
    /// the hierarchy.
    /// </summary>
    public ItemInfo[] buyList;                              //구매한 리스트
    public ItemInfo[] Items;                                //아이템들
    public UILabel txt_ItemName;                            //아이템 이름
    public UILabel txt_DescriptItem;                        //아이템 설명
    public UILabel txt_Price;                               //아이템 가격
    public UILabel txt_Gold;                                //골드
    public UILabel txt_Attack;                              //최종 공격력
    public UILabel txt_Defence;                             //최종 방어력
    public UILabel txt_HP;                                  //최종 체력
    public UILabel txt_Speed;                               //최종 공속
    public UILabel txt_Crit;                                //최종 치명타확률

    UIButton buy_button;                                    //구매버튼

    ItemInfo SelectedItem;                                  //선택된 아이템

    public int SelectedSkin;                                //선택된 스킨
    public GameObject[] SkinList;                           //스킨 리스트
    /// <summary>
    /// Built by CheckSkins in SkinList order, so SelectedSkin indexes this list, not SkinList.
    /// </summary>
    List<GameObject> Skins = new List<GameObject>();        //소유중인 스킨 리스트
    public GameObject PrevArrow;                            //이전
    public GameObject NextArrow;                            //다음

    public UILabel[] Strings;

    /// <summary>
    /// The buyList slots currently bought; CheckStatus sums their stats and BuyItem checks its
    /// count.
    /// </summary>
    List<ItemInfo> OwnItems = new List<ItemInfo>();        //소유중인 아이템

    /// <summary>
    /// A local copy of GameEngine.engine.PVP_Gold taken in Start; buying and selling change only
    /// this copy.
    /// </summary>
    int gold;                                               //보유 골드

    /// <summary>
    /// Combined with the TotalSpeed multiplier for the speed label: with no items, 0.15 × 1 × 1000
    /// shows 150.
    /// </summary>
    float baseSpeed = 0.15f;                                //기본 공속
    int baseAttack = 30;                                    //기본 공격력
    /// <summary>
    /// Never assigned, so it stays 0 and the defence label shows only the item total.
    /// </summary>
    int baseDefence;                                        //기본 방어력
    int baseHP = 100;                                       //기본 체력

    /// <summary>
    /// Public so that StartGame, running on either panel, can read both panels' totals; CheckStatus
    /// recomputes them.
    /// </summary>
    public int TotalAttack;
    public int TotalDefence;
    public float TotalSpeed;
    public int TotalHP;
    public int TotalCrit;
    public float TotalCooldown;

    /// <summary>
    /// 0 before any ready press, 1 once the skin selector is shown, 2 once this player is marked
    /// ready; GameReady raises it and Back lowers it.
    /// </summary>
    int ReadyPhase;                                         //준비상태 단계

    void Start()
    {
        // Resets selection, items and owned skins so the panel starts fresh each time Start runs.
        ReadyPhase = 0;
        SelectedSkin = 0;
        OwnItems.Clear();
        Skins.Clear();
        
        ItemSelectEffect.SetActive(false);               //아이템 선택 효과                          

        gold = GameEngine.engine.PVP_Gold;               //골드
        CheckSkins();                                    //스킨 보유 체크
        CheckStatus();                                   //스테이텟 체크
        SetLanguage();                                   //언어 적용
        // The buy button is taken from the price label's parent object, not assigned in the
        // inspector; Update relies on it once an item is selected.
        buy_button = txt_Price.transform.parent.GetComponent<UIButton>();              //구매버튼
    }

    /// <summary>
    /// Fills the four labels from row 3 of Global.Strings; Update also recolours Strings[1] to
    /// follow the buy button's state.
    /// </summary>
    void SetLanguage()                                  //언어 적용
    {
        Strings[0].text = Global.Strings[3][63];
        Strings[1].text = Global.Strings[3][62];
        Strings[2].text = Global.Strings[3][64];
        Strings[3].text = Global.Strings[3][65];
    }

    /// <summary>
    /// Refreshes the gold label every frame. Once an item is selected, the buy button is disabled
    /// at half alpha with red text while gold is below the price. For example, 100 gold against a
    /// price of 150 disables it, and selling an item worth 50 enables it again.
    /// </summary>
    void Update()
    {
        txt_Gold.text = gold.ToString();

        if (SelectedItem != null)
        {
            if (gold < SelectedItem.Price)              //선택된 아이템이 있고 골드가 가격보다 낮으면
            {
                buy_button.enabled = false;             //구매버튼을 비활성화
                buy_button.GetComponent<UISprite>().alpha = 0.5f;
                Strings[1].color = new Color(1.0f, 0, 0);
            }
            else
            {
                buy_button.enabled = true;              //아니면 구매 버튼 활성화
                buy_button.GetComponent<UISprite>().alpha = 1f;
                Strings[1].color = new Color(1.0f, 1.0f, 1.0f);
            }
        }
    }

    /// <summary>
    /// Moves the highlight under the pressed button, resetting its local scale and position so it
    /// sits centred on that button. It then shows the button's ItemInfo name, description and
    /// price.
    /// </summary>
    public void ItemSelect(Transform button)                //아이템 선택했을 때
    {
        ItemSelectEffect.transform.SetParent(button);
        ItemSelectEffect.transform.localScale = new Vector3(1f, 1f, 1f);
        ItemSelectEffect.transform.localPosition = new Vector3(0, 0, 0);
        ItemSelectEffect.SetActive(true);

        txt_ItemName.text = button.GetComponent<ItemInfo>().itemName;
        txt_DescriptItem.text = button.GetComponent<ItemInfo>().Description;
        txt_Price.text = button.GetComponent<ItemInfo>().Price.ToString();

        // Kept for BuyItem and for Update's affordability check.
        SelectedItem = button.GetComponent<ItemInfo>();
    }

    public void BuyItem()                                   //아이템을 구매했을 때
    {
        // A purchase goes ahead only while OwnItems holds six or fewer entries.
        if (SelectedItem != null && OwnItems.Count <= 6)
        {
            if (gold >= SelectedItem.Price)
            {
                gold -= SelectedItem.Price;

                // Copies the selected item's stats, text and sprite into the first inactive slot,
                // activates it and records it as owned; the break keeps it to one slot per
                // purchase.
                for (int i = 0; i < buyList.Length; i++)
                {
                    if (!buyList[i].gameObject.activeInHierarchy)
                    {
                        buyList[i].itemName = SelectedItem.itemName;
                        buyList[i].Price = SelectedItem.Price;
                        buyList[i].Attack = SelectedItem.Attack;
                        buyList[i].Defence = SelectedItem.Defence;
                        buyList[i].Speed = SelectedItem.Speed;
                        buyList[i].HP = SelectedItem.HP;
                        buyList[i].Crit = SelectedItem.Crit;
                        buyList[i].Cooldown = SelectedItem.Cooldown;
                        buyList[i].Description = SelectedItem.Description;

                        // The image is set on the sprite and on every button state so the slot
                        // shows the item image whatever state it is in.
                        buyList[i].GetComponent<UISprite>().spriteName = SelectedItem.ImageName;
                        buyList[i].GetComponent<UIButton>().disabledSprite = SelectedItem.ImageName;
                        buyList[i].GetComponent<UIButton>().hoverSprite = SelectedItem.ImageName;
                        buyList[i].GetComponent<UIButton>().normalSprite = SelectedItem.ImageName;
                        buyList[i].GetComponent<UIButton>().pressedSprite = SelectedItem.ImageName;

                        buyList[i].gameObject.SetActive(true);

                        OwnItems.Add(buyList[i]);
                        break;
                    }
                }
                
                // Enables the grid again so it rearranges the visible slots, including the new
                // one.
                BuyListGrid.enabled = true;

                CheckStatus();
            }
        }
    }
    
    /// <summary>
    /// Refunds the full price and hides the slot so BuyItem can reuse it. It then drops the item
    /// from OwnItems and recomputes stats. The coin sound plays only when PlayerData.Sound is 0.
    /// </summary>
    public void SellingItem(ItemInfo item)                  //아이템을 팔았을 때
    {
        if (PlayerData.Sound == 0)
        {
            Global.soundAudio.PlayOneShot(Global.GetCoinSound);
        }

        gold += item.Price;
        item.gameObject.SetActive(false);
        BuyListGrid.enabled = true;

        OwnItems.Remove(item);

        CheckStatus();
    }

    /// <summary>
    /// Resets the totals and adds up every owned item's stats. TotalSpeed starts at 1, so item
    /// Speed values add onto a multiplier. For example, two items with Speed 0.2 give 1.4, shown as
    /// 0.15 × 1.4 × 1000 = 210. Attack and HP labels add the base values; crit is shown as a
    /// percentage.
    /// </summary>
    void CheckStatus()                                      //상태창 보이기
    {
        TotalAttack = 0;
        TotalDefence = 0;
        TotalHP = 0;
        TotalCrit = 0;
        TotalSpeed = 1;

        if (OwnItems.Count > 0)
        {
            for (int i = 0; i < OwnItems.Count; i++)
            {
                TotalAttack += OwnItems[i].Attack;
                TotalDefence += OwnItems[i].Defence;
                TotalHP += OwnItems[i].HP;
                TotalCrit += OwnItems[i].Crit;
                TotalSpeed += OwnItems[i].Speed;
            }
        }

        if (type == 1)
        {
            txt_Attack.text = (baseAttack + TotalAttack).ToString();
            txt_Defence.text = (baseDefence + TotalDefence).ToString();
            txt_HP.text = (baseHP + TotalHP).ToString();
            txt_Speed.text = (baseSpeed * TotalSpeed * 1000).ToString();
            txt_Crit.text = TotalCrit + "%";
        }
        else
        {
            txt_Attack.text = (baseAttack + TotalAttack).ToString();
            txt_Defence.text = (baseDefence + TotalDefence).ToString();
            txt_HP.text = (baseHP + TotalHP).ToString();
            txt_Speed.text = (baseSpeed * TotalSpeed * 1000).ToString();
            txt_Crit.text = TotalCrit + "%";
        }
    }

    /// <summary>
    /// Each press moves one step forward: the first shows the skin selector, the second marks this
    /// player ready. Whichever panel's press completes the pair of ready flags starts the game for
    /// both players.
    /// </summary>
    public void GameReady(GameObject button)                //준비 완료
    {
        ReadyPhase++;

        switch (ReadyPhase)
        {
            case 1:
                
                SelectSkin.SetActive(true);
                
                break;
            case 2:
                // Which flag to set is chosen by the pressed button's name, while Back clears a
                // flag by this panel's own object name.
                if (button.name == "btn_Ready_Player_1")
                {
                    GameEngine.bReadyPlayer_1 = true;
                    Ready.SetActive(true);
                }
                else if (button.name == "btn_Ready_Player_2")
                {
                    GameEngine.bReadyPlayer_2 = true;
                    Ready.SetActive(true);
                }

                if (GameEngine.bReadyPlayer_1 && GameEngine.bReadyPlayer_2)             //두명 다 준비 완료면
                {
                    StartGame();                                                        //게임 시작
                }
                break;
        }
    }

    /// <summary>
    /// Undoes one step. Going from phase 1 to 0 hides the skin selector. Going from 2 to 1 hides
    /// Ready and clears this panel's ready flag.
    /// </summary>
    public void Back()                                        //뒤로 가면서 상태 확인
    {
        ReadyPhase--;

        switch (ReadyPhase)
        {
            case 0:
                SelectSkin.SetActive(false);
                break;
            case 1:
                Ready.SetActive(false);

                if(gameObject.name == "Player_1_Panel")
                {
                    GameEngine.bReadyPlayer_1 = false;
                }
                else if (gameObject.name == "Player_2_Panel")
                {
                    GameEngine.bReadyPlayer_2 = false;
                }
                break;
        }
    }
    /// <summary>
    /// Collects every SkinList entry whose PlayerData.Skin flag is 1 and shows the one at
    /// SelectedSkin. Both arrows are hidden when one or no skin is owned. Skins[SelectedSkin] is
    /// indexed directly, so at least one owned skin is expected, and PlayerData.Skin must be at
    /// least as long as SkinList.
    /// </summary>
    public void CheckSkins()
    {
        for (int i = 0; i < SkinList.Length; i++)
        {
            if (PlayerData.Skin[i] == 1)                                    //스킨을 가지고 있으면?
            {
                Skins.Add(SkinList[i]);
            }
        }

        Skins[SelectedSkin].SetActive(true);
        if(Skins.Count <= 1)
        {
            NextArrow.SetActive(false);
            PrevArrow.SetActive(false);
        }
    }

    /// <summary>
    /// Hides all owned skins, advances SelectedSkin and shows that skin. The Next arrow is hidden
    /// on the last skin, which keeps the index in range while only the arrows call this. With three
    /// skins, moving from 1 to 2 hides Next.
    /// </summary>
    public void SkinNext()
    {
        for (int i = 0; i < Skins.Count; i++)
        {
            Skins[i].SetActive(false);
        }

        SelectedSkin++;

        Skins[SelectedSkin].SetActive(true);

        if (SelectedSkin == Skins.Count - 1)
        {
            NextArrow.SetActive(false);
            PrevArrow.SetActive(true);
        }
        else
        {
            NextArrow.SetActive(true);
            PrevArrow.SetActive(true);
        }
    }

    /// <summary>
    /// Mirrors SkinNext: steps back one skin and hides Prev on the first, so moving from 1 to 0
    /// hides Prev.
    /// </summary>
    public void SkinPrev()
    {
        for (int i = 0; i < Skins.Count; i++)
        {
            Skins[i].SetActive(false);
        }

        SelectedSkin--;
        
        Skins[SelectedSkin].SetActive(true);
        if (SelectedSkin == 0)
        {
            PrevArrow.SetActive(false);
            NextArrow.SetActive(true);
        }
        else
        {
            NextArrow.SetActive(true);
            PrevArrow.SetActive(true);
        }
    }
    /// <summary>
    /// Finds both panels by object name and, for each, loads the prefab named after the chosen skin
    /// from Resources/Prefabs. Player 1 is placed at y = -6.5 on layer 8. Player 2 is placed at y =
    /// 6.5 on layer 10 with its Y scale negated, flipping it vertically. Each Player's stats are
    /// its prefab base values plus that panel's totals, and Speed is the base multiplied by
    /// TotalSpeed.
    /// </summary>
    void StartGame()
    {
        ReadyPanel player_1_Ready = GameObject.Find("Player_1_Panel").GetComponent<ReadyPanel>();       //플레이어_1의 정보
        ReadyPanel player_2_Ready = GameObject.Find("Player_2_Panel").GetComponent<ReadyPanel>();       //플레이어_2의 정보

        GameEngine.Player_1 = Instantiate(Resources.Load("Prefabs/" + player_1_Ready.Skins[player_1_Ready.SelectedSkin].name)) as GameObject;
        // The instance name, to which Unity appends "(Clone)" when instantiating.
        GameEngine.Player_1.GetComponent<Player>().skinName = GameEngine.Player_1.name;
        GameEngine.Player_1.layer = 8;
        GameEngine.Player_1.transform.position = new Vector3(0, -6.5f, 0);
        GameEngine.Player_1.transform.localScale = new Vector3(GameEngine.Player_1.transform.localScale.x, GameEngine.Player_1.transform.localScale.y, GameEngine.Player_1.transform.localScale.z);
        GameEngine.Player_1.GetComponent<Player>().Attack = (int)GameEngine.Player_1.GetComponent<Player>().baseAttack + player_1_Ready.TotalAttack;
        GameEngine.Player_1.GetComponent<Player>().Defence = (int)GameEngine.Player_1.GetComponent<Player>().baseDefence + player_1_Ready.TotalDefence;
        GameEngine.Player_1.GetComponent<Player>().HPMax = (int)GameEngine.Player_1.GetComponent<Player>().baseHP + player_1_Ready.TotalHP;
        GameEngine.Player_1.GetComponent<Player>().Speed = GameEngine.Player_1.GetComponent<Player>().baseSpeed * player_1_Ready.TotalSpeed;
        GameEngine.Player_1.GetComponent<Player>().Crit = player_1_Ready.TotalCrit;

        GameEngine.Player_2 = Instantiate(Resources.Load("Prefabs/" + player_2_Ready.Skins[player_2_Ready.SelectedSkin].name)) as GameObject;
        GameEngine.Player_2.GetComponent<Player>().skinName = GameEngine.Player_2.name;
        GameEngine.Player_2.layer = 10;
        GameEngine.Player_2.transform.position = new Vector3(0, 6.5f, 0);
        GameEngine.Player_2.transform.localScale = new Vector3(GameEngine.Player_2.transform.localScale.x, -GameEngine.Player_2.transform.localScale.y, GameEngine.Player_2.transform.localScale.z);
        GameEngine.Player_2.GetComponent<Player>().Attack = (int)GameEngine.Player_2.GetComponent<Player>().baseAttack + player_2_Ready.TotalAttack;
        GameEngine.Player_2.GetComponent<Player>().Defence = (int)GameEngine.Player_2.GetComponent<Player>().baseDefence + player_2_Ready.TotalDefence;
        GameEngine.Player_2.GetComponent<Player>().HPMax = (int)GameEngine.Player_2.GetComponent<Player>().baseHP + player_2_Ready.TotalHP;
        GameEngine.Player_2.GetComponent<Player>().Speed = GameEngine.Player_2.GetComponent<Player>().baseSpeed * player_2_Ready.TotalSpeed;
        GameEngine.Player_2.GetComponent<Player>().Crit = player_2_Ready.TotalCrit;

        GameEngine.bGameStart = true;                                        //게임 시작

        // The creature is spawned only if none exists yet, at the origin between the two players.
        if (GameEngine.Creature == null)
        {
            GameEngine.Creature = Instantiate(Resources.Load("Prefabs/RockCrab")) as GameObject;
            GameEngine.Creature.transform.position = new Vector3(0, 0, 0);
        }

        // In Solo mode Player 2 is still spawned, but only Player 1 and the existing Enemy get
        // StartSetting.
        if (GameEngine.Mode == GameEngine.GameMode.PVP)
        {
            GameEngine.Player_1.GetComponent<Player>().StartSetting();
            GameEngine.Player_2.GetComponent<Player>().StartSetting();  
        }
        else if (GameEngine.Mode == GameEngine.GameMode.Solo)
        {
            GameEngine.Player_1.GetComponent<Player>().StartSetting();
            GameEngine.Enemy.GetComponent<Enemy>().StartSetting();
        }

        // Stage music plays only when PlayerData.Sound is 0.
        if (PlayerData.Sound == 0)
        {
            GameEngine.audio.clip = Global.StageSound;
            GameEngine.audio.Play();
        }


        GameEngine.engine.BuyPanel.SetActive(false);

    }
}
