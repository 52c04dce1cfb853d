/*
 * Shows the player's equipped weapons on a display model, with the secondary weapon under
 * m_WeaponDummy and the main weapon under weaponDummyTPS. Models are built at Start and rebuilt
 * each time PlayerInfo sends EVENT_EQUIPPED_WEAPON_CHANGED; the component registers as a listener
 * at Start and unregisters on destroy.
 */
using UnityEngine;

public class ExhibitPlayer : MonoBehaviour,NEventSystem.ffIEventListener 
{
	//武器dummy参考
	public Transform weaponDummyTPS;
	public Transform m_WeaponDummy;
	//武器
	GameObject currentWeapon;
	GameObject m_CurrentWeapon;

	// Use this for initialization
	void Start () 
	{
		ShowMainWeapon();
		PlayerInfo.Instance.AddEventListener(this);
	}

	void OnDestroy()
	{
		PlayerInfo.Instance.DelEventListener(this);
	}

	public void ShowMainWeapon()
	{
		// Destroys the models from an earlier call first, so rebuilding never stacks duplicates.
		if (currentWeapon != null) 
		{
			Destroy(currentWeapon);
			currentWeapon=null;
		}
		if (m_CurrentWeapon != null) 
		{
			Destroy(m_CurrentWeapon);
			m_CurrentWeapon=null;
		}


		//显示副武器
		WeaponData secondaryWeaponData=null;
		PlayerInfo.GetWeaponData( PlayerInfo.EquipedSecondaryWeapon, out secondaryWeaponData);
		// An empty secondary slot leaves no secondary model shown.
		if(secondaryWeaponData!=null)
		{
			currentWeapon = WeaponAssembly.LoadWeaponModel(secondaryWeaponData.weaponID);
			currentWeapon.transform.parent = m_WeaponDummy;
			// Zero local offset and rotation snap the model onto its dummy.
			currentWeapon.transform.localPosition = Vector3.zero;
			currentWeapon.transform.localRotation = Quaternion.identity;
		}

		//显示主武器
		WeaponData mainWeaponData=null;
		PlayerInfo.GetWeaponData( PlayerInfo.EquipedMainWeapon, out mainWeaponData);
		m_CurrentWeapon = WeaponAssembly.LoadWeaponModel(mainWeaponData.weaponID);
		m_CurrentWeapon.transform.parent = weaponDummyTPS;
		m_CurrentWeapon.transform.localPosition = Vector3.zero;
		m_CurrentWeapon.transform.localRotation = Quaternion.identity;

	}

	//实现ffIEventListener
	public string ListenerName()
	{
		return this.GetType().FullName;
	}
	
	/// 事件处理函数
	public void OnEvent(string event_name, System.Object event_sender, System.Object event_args)
	{
		// Other events are ignored.
		if (event_name == "EVENT_EQUIPPED_WEAPON_CHANGED")
		{
			ShowMainWeapon();

		} 
	}
}
