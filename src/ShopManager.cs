/*
 * Backs one entry in a skin shop. When enabled, it picks the entry's localized name from its
 * GameObject name and its price from Global.SkinPrice by skinNum. Every frame it greys out the buy
 * button while the skin is unowned and gold is short. It also shows one of the buy, select or
 * selected buttons, based on ownership and the current selection. Buying and selecting update
 * PlayerData and save the change to PlayerPrefs.
 */
using UnityEngine;

public class ShopManager : MonoBehaviour
{
    int Price;                                               //가격 값

    public UILabel txt_Price;                                //가격
    public UILabel txt_Description;                          //설명
    public UILabel txt_Name;                                 //이름

    public UIButton buyButton;                               //구매 버튼
    public UIButton selectButton;                            //선택 버튼

    public GameObject selectedeButton;                       //선택한 버튼

    public int skinNum;

    void OnEnable()
    {
        // Only the name string differs between cases; the price always comes from skinNum. An
        // object name outside Skin_1 to Skin_13 leaves the name label unchanged and Price at its
        // previous value, 0 on first enable.
        switch (this.gameObject.name)                                         //스킨에 따라 보여주는 내용 변경
        {
            case "Skin_1":
                txt_Name.text = Global.Strings[3][28];
                Price = Global.SkinPrice[skinNum];
                break;
            case "Skin_2":
                txt_Name.text = Global.Strings[3][29];
                Price = Global.SkinPrice[skinNum];
                break;
            case "Skin_3":
                txt_Name.text = Global.Strings[3][30];
                Price = Global.SkinPrice[skinNum];
                break;
            case "Skin_4":
                txt_Name.text = Global.Strings[3][31];
                Price = Global.SkinPrice[skinNum];
                break;
            case "Skin_5":
                txt_Name.text = Global.Strings[3][32];
                Price = Global.SkinPrice[skinNum];
                break;
            case "Skin_6":
                txt_Name.text = Global.Strings[3][33];
                Price = Global.SkinPrice[skinNum];
                break;
            case "Skin_7":
                txt_Name.text = Global.Strings[3][34];
                Price = Global.SkinPrice[skinNum];
                break;
            case "Skin_8":
                txt_Name.text = Global.Strings[3][35];
                Price = Global.SkinPrice[skinNum];
                break;
            case "Skin_9":
                txt_Name.text = Global.Strings[3][36];
                Price = Global.SkinPrice[skinNum];
                break;
            case "Skin_10":
                txt_Name.text = Global.Strings[3][37];
                Price = Global.SkinPrice[skinNum];
                break;
            case "Skin_11":
                txt_Name.text = Global.Strings[3][38];
                Price = Global.SkinPrice[skinNum];
                break;
            case "Skin_12":
                txt_Name.text = Global.Strings[3][98];
                Price = Global.SkinPrice[skinNum];
                break;
            case "Skin_13":
                txt_Name.text = Global.Strings[3][99];
                Price = Global.SkinPrice[skinNum];
                break;
            
        }

        txt_Price.text = Price.ToString();                                                
    }

    /// <summary>
    /// Picks exactly one of three buttons: buy when unowned, the selected marker when owned and
    /// current, and select when owned but not current.
    /// </summary>
    public void CheckButtonStatus()                           //버튼 상태 확인
    {
        if (PlayerData.Skin[skinNum] == 0)                    //보유하지 않으면
        {
            buyButton.gameObject.SetActive(true);             //구매 버튼 활성화
            selectButton.gameObject.SetActive(false);         //선택 버튼 비활성화
            selectedeButton.gameObject.SetActive(false);      //선택된 버튼 비활성화
        }
        else if (PlayerData.selectedSkin == skinNum)          //선택되어 있으면
        {
            buyButton.gameObject.SetActive(false);            //구매 버튼 비활성화
            selectButton.gameObject.SetActive(false);         //선택 버튼 비활성화
            selectedeButton.gameObject.SetActive(true);       //선택된 버튼 활성화
        }
        else
        {
            buyButton.gameObject.SetActive(false);            //구매 버튼 비활성화
            selectButton.gameObject.SetActive(true);          //선택 버튼 활성화
            selectedeButton.gameObject.SetActive(false);      //선택된 버튼 비활성화
        }
    }

    public void SelectSkin()                                  //스킨 선택
    {
        // Kept both in memory and under the SelectedSkin key, so the choice lasts across sessions.
        PlayerData.selectedSkin = skinNum;
        PlayerPrefs.SetInt("SelectedSkin", skinNum);
        CheckButtonStatus();
    }

    public void Buy()                                         //구매 버튼 누름
    {
        // Gold is not checked here; Update disables the buy button while gold is below the price.
        PlayerData.Gold -= Price;                             //해당 가격만큼 보유 골드 감소
        PlayerPrefs.SetInt("Gold", PlayerData.Gold);

        PlayerData.Skin[skinNum] = 1;                         //해당 스킨 보유 표시
        // Ownership is saved under a key built from the skin number, for example Skin3 for skinNum
        // 3.
        PlayerPrefs.SetInt("Skin" + skinNum, PlayerData.Skin[skinNum]);

        CheckButtonStatus();                                  //버튼 상태 확인
    }

    void Update()
    {
        // Affordability is only refreshed for unowned skins, since owned ones hide the buy button
        // anyway.
        if (PlayerData.Skin[skinNum] == 0)                          //해당 스킨을 보유 여부 판단
        {
            if (PlayerData.Gold >= Price)                         //골드가 충분하면
            {
                buyButton.enabled = true;                         //구매 버튼 활성화
                buyButton.GetComponent<UISprite>().alpha = 1;     //구매버튼 알파값 1
                txt_Price.color = new Color(1.0f, 0.9019608f, 0.627451f, 1);    //구매버튼 가격색깔 기본
            }
            else                                                  //골드가 충분하지 않으면
            {
                buyButton.enabled = false;                        //구매 버튼 비활성화
                buyButton.GetComponent<UISprite>().alpha = 0.5f;  //구매버튼 알파값 0.5
                txt_Price.color = new Color(1, 0, 0);             //구매버튼 가격색깔 레드
            }
        }
        
        // Runs every frame, so the buttons follow purchases or selections made on other entries;
        // selecting one skin turns the others' markers back into select buttons.
        CheckButtonStatus();                                      //보내서 상태 확인
    }
}
