/*
 * Shows a compact weapon card. ShowWithWeapon fills every widget from one WeaponData in a single
 * pass: template, advance level, stars, owner corner, score, name, kind and quality sprites.
 * OnClickShow forwards the stored weapon's Oid through ClickShowBtn.
 */
using UnityEngine;

public class UIInheritWeaponItem : UIBase
{
	[SerializeField]
	private UIAdvanceLevel weaponRate;
	[SerializeField]
	private UILabel name;
	[SerializeField]
	private UILabel kind;
	[SerializeField]
	private UILabel fireValue;
	[SerializeField]
	private UISprite icon;
    [SerializeField]
    private UISprite corner;
    [SerializeField]
    private UISprite top;
    [SerializeField]
    private UISprite mid;
    [SerializeField]
    private UISprite[] stars;


	private WeaponData mCurWeaponData;
    public Callback<int> ClickShowBtn;

	/// <summary>
	/// Indexed directly by weaponQualityLv, with levels 1 to 4 mapping to the named sprites; the
	/// level must stay within these five-element arrays.
	/// </summary>
	private static string[] qualitys_top = new string[]{string.Empty, "Level_One", "Level_Two", "Level_Three", "Level_Four"};
	private static string[] qualitys_mid = new string[]{string.Empty, "Level_One_S", "Level_Two_S", "Level_Three_S", "Level_Four_S"};

	protected override void Awake()
	{
		RegisterEvent();
	}

	public void ShowWithWeapon(WeaponData weapon)
	{
		mCurWeaponData = weapon;

		ItemTemplate temp = Item.ItemLinkIDToItemTemplate [weapon.weaponID];
		weaponRate.Level = (int)weapon.weaponAdvanceLv;
		PlayerInfo_Weapon.FillWeaponStars ((int)weapon.weaponStarLv, stars);

		// The corner sprite is whatever tag PlayerInfo_Weapon returns; a null or empty tag hides
		// the corner.
		string ownerTag = PlayerInfo_Weapon.GetWeaponOnwerTag (weapon);
		if (!string.IsNullOrEmpty (ownerTag)) {
			corner.gameObject.SetActive (true);
			UIHelper.SetSprite (corner, ownerTag);
		} else {
			corner.gameObject.SetActive (false);
		}

		UIHelper.SetLabelText (fireValue, weapon.weaponScore.ToString ());
		UIHelper.SetSprite (icon, temp.icon);
		UIHelper.SetLabelText (name, temp.name);
		UIHelper.SetLabelText (kind, E_WEAPON.enum_name (temp.subType));
        UIHelper.SetSprite (top, qualitys_top[weapon.weaponQualityLv]);
        UIHelper.SetSprite (mid, qualitys_mid[weapon.weaponQualityLv]);
	}

	protected override void RegisterEvent()
	{
	}

	/// <summary>
	/// Needs ShowWithWeapon to have run first, since it reads mCurWeaponData.Oid.
	/// </summary>
	void OnClickShow(GameObject go)
	{
		if (ClickShowBtn!=null)
			ClickShowBtn(mCurWeaponData.Oid);
	}
}
