/*
 * Displays one weapon card in a list. showinfo fills the labels, icon, quality sprites, red dot
 * and owner corner from a WeaponData. It also stores the weapon and its Oid. Start and OnEnable
 * hide the text and icon, then doSomething reveals them in timed steps with typewriter effects and
 * shows fully filled stars. A click on the show area sends the weapon's Oid to whichever callbacks
 * the owner set.
 */
using UnityEngine;
using System.Collections;
using LS;

public class UIBpWeaponItem : UIBase
{
	public UIAdvanceLevel weaponRate;

    public UILabel      name;
    public UILabel      kind;
    public UILabel      fireValue;
    public UILabel      playerKind;
    public UILabel      fireName;
    public UISprite     icon;
    public UISprite     corner;
    public UISprite     top;
    public UISprite     mid;
	public UISprite 	redDot;
    public UITexture    collBackGround;
    public UISprite     ok;
	public UITexture 	backGround;
    public UISticky     show;


	
	[System.NonSerialized]
	public WeaponData mCurWeaponData;

    public int weaponID;
	public UISprite[] starts;

	/// <summary>
	/// Both callbacks are assigned by the list that owns the card; each one that is set receives
	/// the weapon's Oid when the card is clicked.
	/// </summary>
	public Callback<int> ClickShowBtn;
	public Callback<int, UIBpWeaponItem> ClickCollBtn;

	/// <summary>
	/// Overrides UIBase.Awake without calling it, so the parent-camera assignment to anchors does
	/// not run for this card.
	/// </summary>
	protected override void Awake()
	{
		RegisterEvent ();
	}

	void Start()
	 {
		RefreshImproveLvl ();		
		for (int i =0; i < starts.Length; i++)
		{
			starts[i].gameObject.SetActive(false );
		}

		StartCoroutine (doSomething ());
	}

	/// <summary>
	/// Text and icon start hidden so doSomething can reveal them. weaponID is written by showinfo,
	/// so a nonzero value means the card was shown before and its stars and reveal are rerun.
	/// </summary>
	void OnEnable()
	{
		name.gameObject.SetActive(false);
		kind.gameObject.SetActive(false);
		fireName.gameObject.SetActive (false);
		fireValue.gameObject.SetActive (false);
		icon.gameObject.SetActive (false);

        if (weaponID != 0)
        {
            RefreshImproveLvl();
            for (int i = 0; i < starts.Length; i++)
            {
                starts[i].gameObject.SetActive(false);
            }

            StartCoroutine(doSomething());
        }

        if (mCurWeaponData != null)
        {
            showinfo(mCurWeaponData);
        }
	}

	/// <summary>
	/// About 0.3 s after starting the icon appears; 0.3 s later the text labels get typewriter
	/// effects and become visible, and the stars are shown.
	/// </summary>
	IEnumerator doSomething ()
	{
		yield return new WaitForSeconds (0.3f);
		cornerIsActive ();
		yield return new WaitForSeconds(0.3f);
		UIHelper.SetLabelText (fireName, LanguageParser.TranslateLanguageID("id#154"));
		TypeWriter ();
		for ( int i =0; i < starts.Length; i++)
		{
			// Only stars whose fillAmount is exactly 1 are activated; partly filled stars stay
			// hidden.
			if (starts[i].fillAmount == 1)
			{
				starts[i].gameObject.SetActive(true );
			}
		}
		yield return null;
	}

	protected override void RegisterEvent ()
	{
		UIEventListener.Get (show.gameObject).onClick = OnClickShow;
	}

	void Update () {
		
	}

	/// <summary>
	/// Reads mCurWeaponData.Oid, so showinfo must have run before the card is clicked.
	/// </summary>
	void OnClickShow(GameObject go)
	{
		if (ClickShowBtn!=null)
			ClickShowBtn(mCurWeaponData.Oid);

	    if (this.ClickCollBtn != null)
	    {
	        this.ClickCollBtn(this.mCurWeaponData.Oid, this);
	    }
    }

    void cornerIsActive()
    {
        icon.gameObject.SetActive(true);
    }

	void TypeWriter()
	{

		// Adds a TypewriterEffect only where none exists, so repeated enables do not stack
		// components.
		if (name.GetComponent<TypewriterEffect>() == null) name.gameObject.AddComponent<TypewriterEffect>();
		if (kind.GetComponent<TypewriterEffect>() == null) kind.gameObject.AddComponent<TypewriterEffect>();
		if (fireName.GetComponent<TypewriterEffect>() == null) fireName.gameObject.AddComponent<TypewriterEffect>();
		if (fireValue.GetComponent<TypewriterEffect>() == null) fireValue.gameObject.AddComponent<TypewriterEffect>();
		name.gameObject.SetActive(true);
		kind.gameObject.SetActive(true);
		fireName.gameObject.SetActive (true);
		fireValue.gameObject.SetActive (true);
	}

	/// <summary>
	/// Returns null whenever PlayerInfo.GetWeaponData reports no match.
	/// </summary>
	WeaponData GetWeaponData (int oid)
	{
		WeaponData data = null;
		if(PlayerInfo.GetWeaponData (oid, out data))
		{
			return data;
		}
		return null;
	}
	

	/// <summary>
	/// Looks the weapon up by weaponID, which showinfo sets to the Oid, then fills the stars from
	/// its star level.
	/// </summary>
	void RefreshImproveLvl()
	{
		WeaponData data = GetWeaponData (weaponID);
		PlayerInfo_Weapon.FillWeaponStars ((int)data.weaponStarLv, starts);
	}
	
	/// <summary>
	/// The template comes from weapon.weaponID, which is the item link id; the red dot shows when
	/// the weapon can advance or gain a star.
	/// </summary>
	public void showinfo(WeaponData weapon)
	{
		ItemTemplate temp =GetItemTemplate (weapon.weaponID);
		UIHelper.SetVisible (redDot, weapon.CanAdvanceUp || weapon.CanStarUp);
		UIHelper.SetVisible (collBackGround, false);
		int type = ShowWeaponCardName (weapon);
		mCurWeaponData = weapon;
		weaponID = weapon.Oid;
		weaponRate.Level = (int)weapon.weaponAdvanceLv;

		// 0 (main slot) and 1 (secondary slot) both use "Weapon_Own_Two", and 3 (held by a hero)
		// uses "Weapon_Own_One". -1 hides both corner and playerKind.
		if (type >=0)
		{
			playerKind.gameObject.SetActive(true);
			if(type == 0)
			{
				corner.gameObject.SetActive(true);
				UIHelper.SetSprite(corner,"Weapon_Own_Two");
			}
			if(type == 1)
			{
				corner.gameObject.SetActive(true);
				UIHelper.SetSprite(corner, "Weapon_Own_Two");
			}
			if(type ==3)
			{
				corner.gameObject.SetActive(true);
				UIHelper.SetSprite(corner,"Weapon_Own_One");
			}
		}
		else
		{
            corner.gameObject.SetActive(false);
            playerKind.gameObject.SetActive(false);
		}

		if(temp!=null)
		{
			UIHelper.SetLabelText(fireValue, weapon.weaponScore.ToString ());
			UIHelper.SetSprite (icon, temp.iconForWeaponLarge);
			string id = E_WEAPON.enum_name((int)temp.subType);
			UIHelper.SetLabelText (kind, id);

			// Quality levels 1 to 4 pick matching top and mid sprites; any other level leaves both
			// sprites as they were.
			if(weapon.weaponQualityLv == 1)
			{
				UIHelper.SetSprite (top, "Level_One");
				UIHelper.SetSprite(mid,"Level_One_S");
			}
			else if (weapon.weaponQualityLv ==2)
			{
				UIHelper.SetSprite(top,"Level_Two");
				UIHelper.SetSprite(mid,"Level_Two_S");
			}
			else if (weapon.weaponQualityLv ==3)
			{
				UIHelper.SetSprite(top,"Level_Three");
				UIHelper.SetSprite(mid,"Level_Three_S");
			}
			else if (weapon.weaponQualityLv ==4)
			{
				UIHelper.SetSprite(top,"Level_Four");
				UIHelper.SetSprite(mid,"Level_Four_S");
			}
			UIHelper.SetLabelText (name, temp.name);

		}

	}
	
	/// <summary>
	/// Negative ids return null; other ids are read straight from Item.ItemLinkIDToItemTemplate.
	/// </summary>
	ItemTemplate GetItemTemplate(int weaponid)
	{
		if (weaponid < 0) {
			return null;
		}
		return Item.ItemLinkIDToItemTemplate [weaponid];
	}

	/// <summary>
	/// A heroid of -1 marks a player weapon, giving 0 if equipped as main or 1 as secondary. A
	/// heroid above 0 gives 3. Everything else, including heroid 0 or an unequipped weapon, gives
	/// -1.
	/// </summary>
	int ShowWeaponCardName (WeaponData weapon)
	{	
		if (weapon.heroid == -1) {
			if (PlayerInfo.EquipedMainWeapon == weapon.Oid) {
				return 0;
			} else if (PlayerInfo.EquipedSecondaryWeapon == weapon.Oid) {
				return 1;
			}
		} else if (weapon.heroid > 0) {
			return 3;
		}
		return -1;	
	}
}
