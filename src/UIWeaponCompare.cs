/*
 * Compares the equipped weapon with a clicked one, holding a label set for each weapon. It also
 * fills two star rows by improvement level and looks up rank names from language ids. Closing
 * destroys the panel. The equip button and both property buttons all report iCurChosedWeaponId and
 * instance through OnEquipWeaponBtn.
 */
using UnityEngine;

public class UIWeaponCompare : UIBase
{
    //提升等级颜色
    public Color[] eachColor;
    public UILabel firePower;//火力：
    public UILabel criticalHit;//暴击
    public UILabel fireSpeed;//射速
    public UILabel jingzhun;//精准
    public UILabel pojia;//破甲
    public UILabel danjia;//弹夹
    public UILabel chuangte;//穿透

    public UILabel armorPenetration;//穿甲威力
    public UILabel weaponScore;//武器评分

    public UILabel weaponName;//显示
    public UILabel weaponLvl;//show

    //------------使用武器下属性------------

    public UILabel exFirePower;//火力：
    public UILabel exCriticalHit;//暴击
    public UILabel exJingZhun;//精准
    public UILabel exPojie;//破甲
    public UILabel exDanJia;//弹夹
    public UILabel exChuangTe;//穿透
    public UILabel exFireSpeed;//射速
    public UILabel exWeaponScore;//武器评分

    public UILabel exWeaponName;//显示
    public UILabel exWeaponLvl;//show

    //-----------点击武器下属性------------

    public UILabel spFirePower;//火力：
    public UILabel spCriticalHit;//暴击
    public UILabel spJingZhun;//精准
    public UILabel spPojie;//破甲
    public UILabel spDanJia;//弹夹
    public UILabel spChuangTe;//穿透
    public UILabel spFireSpeed;//射速
    public UILabel spWeaponScore;//武器评分

    public UILabel spWeaponName;//显示
    public UILabel spWeaponLvl;//show

    public UISprite spriteFirePower;
    public UISprite spriteCriticalHit;
    public UISprite spriteJingZhun;
    public UISprite spritePojie;    
    public UISprite spriteDanJia;
    public UISprite spriteChuangTe;
    public UISprite spriteFireSpeed;
    public UISprite spriteWeaponScore;

    private string numTitle = "078000";

    public enum WeaponType
    {
        MainWeapon,
        SecondaryWeapon,
    }

    /// <summary>
    /// Passed back through OnEquipWeaponBtn as the panel to act on; this script never assigns it.
    /// </summary>
    public UIWeaponCompare instance;

    /// <summary>
    /// Must be assigned before any of the three buttons is clicked, since each click invokes it
    /// directly.
    /// </summary>
    public Callback<int, UIWeaponCompare> OnEquipWeaponBtn;

    public int iCurChosedWeaponId;

    public UIButton closeBtn;
    public UIButton equipBtn;
    public UIButton curPropShowBtn;
    public UIButton maxPropShowBtn;

    public UISprite[] starts;
    public UISprite[] rightStars;

    protected override void Awake()
    {
        RegisterEvent();
    }

    protected override void RegisterEvent()
    {
        UIHelper.AddBtnClickEventListener(closeBtn, OnClickCloseBtn);
        UIHelper.AddBtnClickEventListener(equipBtn, OnClickEquipBtn);
        // The current and max property buttons share the equip handler, so they also fire
        // OnEquipWeaponBtn.
        UIHelper.AddBtnClickEventListener(curPropShowBtn, OnClickEquipBtn);
        UIHelper.AddBtnClickEventListener(maxPropShowBtn, OnClickEquipBtn);
    }

    void Start()
    {
    }

    void Update()
    {
    }

    void OnClickCloseBtn(GameObject go)
    {
        Destroy(gameObject);
    }

    void OnClickEquipBtn(GameObject go)
    {
        OnEquipWeaponBtn(iCurChosedWeaponId, instance);
    }

    void OnClickCompareBtn(GameObject go)
    {
    }

    void RefreshCurWeaponInfo(int oid, bool visiable)
    {
        WeaponData weaponData = null;
       
        if (!PlayerInfo.GetWeaponData(oid, out weaponData) || weaponData.weaponID < 0) return;
    }

    /// <summary>
    /// Type 0 fills the left row in starts, type 1 fills the right row in rightStars, and other
    /// values do nothing. Each star covers ten levels, and both arrays need at least five sprites.
    /// For example, lvl 23 sets 2.3, 1.3, 0.3, -0.7 and -1.7. Clamped to the sprite's 0 to 1 fill
    /// range, that shows two full stars, one at 0.3 and two empty.
    /// </summary>
    public  void RefreshImproveLvl(int type,float lvl)
    {
        switch (type)
        {
            case 0:
                starts[0].fillAmount = lvl / 10;
                starts[1].fillAmount = (lvl - 10) / 10;
                starts[2].fillAmount = (lvl - 20) / 10;
                starts[3].fillAmount = (lvl - 30) / 10;
                starts[4].fillAmount = (lvl - 40) / 10;
                break;
            case 1:
                rightStars[0].fillAmount = lvl / 10;
                rightStars[1].fillAmount = (lvl - 10) / 10;
                rightStars[2].fillAmount = (lvl - 20) / 10;
                rightStars[3].fillAmount = (lvl - 30) / 10;
                rightStars[4].fillAmount = (lvl - 40) / 10;
                break;
            default:
                break;
        }
    }
    public  string GetRankName(uint rank)
    {
        // The rank is padded to two digits and appended to numTitle, so rank 5 looks up
        // "07800005". Ranks of 100 or more add a third digit.
        return LanguageParser.TranslateLanguageID(string.Format(numTitle + "{0:D2}", rank));
    }

    private bool CanSelectWeapon(int type)
    {
        return false;
    }

}
