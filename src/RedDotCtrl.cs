/*
 * Shows or hides a red-dot badge GameObject according to a condition supplied by each subclass.
 * Each instance registers as a listener with UIManager and PlayerInfo in Awake and unregisters in
 * OnDestroy. OnEvent and OnEnable both lead to UpdateRedDotVisible, which combines the shared
 * static isHide flag with the subclass's IsVisible override. Subclasses override IsVisible to read
 * game state, and may override supportEvent to react to one extra event name besides the
 * gold-changed event.
 */
using UnityEngine;
using NEventSystem;

public class RedDotCtrl : MonoBehaviour , ffIEventListener 
{
	public GameObject redDot;
	/// <summary>
	/// Static, so one value covers every red dot: while it is true, each instance's
	/// UpdateRedDotVisible keeps its dot off whatever IsVisible returns.
	/// </summary>
	public static bool isHide = false;

	protected void Awake()
	{
		// Registered in Awake so the listener exists before OnEnable first evaluates the dot;
		// paired with the removals in OnDestroy.
		UIManager.AddEventListener (this);
		PlayerInfo.Instance.AddEventListener (this);
	}

	void OnDestroy()
	{
		UIManager.DelEventListener (this);
		PlayerInfo.Instance.DelEventListener (this);
	}

	public string ListenerName()
	{
		return GetType().FullName;
	}

	/// <summary>
	/// event_args must be a bool for the all-state event, or the cast throws. Gold changes and any
	/// subclass-supported event re-evaluate the dot.
	/// </summary>
	public void OnEvent(string event_name, object event_sender, object event_args)
	{
		if (event_name == "EVENT_UI_RED_DOT_ALL_STATE") 
		{
			if ((bool)event_args) 
			{
				UpdateRedDotVisible ();
			}
			else 
			{
				UIHelper.SetVisible (redDot, false);
			}

			// Set after the visibility update, so the call above still sees the previous flag
			// value.
			isHide = !(bool)event_args;
		} 
		else if (event_name == "EVENT_ACCOUNT_GOLD_CHANGED" || supportEvent(event_name))
		{
			UpdateRedDotVisible ();
		}
	}

	/// <summary>
	/// The base default keeps the dot hidden; subclasses supply the real condition.
	/// </summary>
	protected virtual bool IsVisible()
	{
		return false;
	}

	/// <summary>
	/// Re-evaluates every time the object becomes active, so the dot matches current state whenever
	/// it is shown.
	/// </summary>
	protected virtual void OnEnable()
	{
		UpdateRedDotVisible ();
	}

	public void UpdateRedDotVisible()
	{
		if(!isHide && IsVisible())
		{
			UIHelper.SetVisible(redDot, true);
		}
		else
		{
			UIHelper.SetVisible(redDot, false);
		}
	}

	/// <summary>
	/// Lets a subclass opt in to one extra event name. The base returns false, so only gold changes
	/// and the all-state event trigger updates.
	/// </summary>
	protected virtual bool supportEvent(string eventType)
	{
		return false;
	}
}


/// <summary>
/// The dot shows if any armor can level up, or the equipped main weapon can advance or star up, or
/// the secondary weapon can when one is equipped.
/// </summary>
public class RedDotCtrl_Character : RedDotCtrl
{
	protected override bool IsVisible()
	{
		if(PlayerInfo_Armor.IsAnyArmorCanLevelUp())
		{
			return true;
		}

		var mainData = PlayerInfo.GetWeaponData(PlayerInfo.EquipedMainWeapon);
		if(mainData != null)
		{
			if(mainData.CanAdvanceUp || mainData.CanStarUp)
			{
				return true;
			}
		}
	
		// -1 means no secondary weapon; it is considered only once the sniper-rifle teach step is
		// complete or currently running.
		if(PlayerInfo.EquipedSecondaryWeapon != -1)
		{
			if(TeachController.IsComplete(E_Teach.useSniperRifle) || TeachController.CurTeach == E_Teach.useSniperRifle)
			{
				var secondData = PlayerInfo.GetWeaponData(PlayerInfo.EquipedSecondaryWeapon);
				if(secondData != null)
				{
					if(secondData.CanAdvanceUp || secondData.CanStarUp)
					{
						return true;
					}
				}
			}
		}

		return false;
	}
}


public class RedDotCtrl_Chest : RedDotCtrl
{
	public UIChestSlots.Category category;

	protected override bool IsVisible()
	{
		// The category enum value is used directly as the index into the chest categories.
		var container = PlayerInfo.chestSystem.categories[(int)category];
		return container.CanInteract();
	}
}


public class RedDotCtrl_Crazy : RedDotCtrl
{
	protected override bool IsVisible()
	{
		return PlayerInfo_Crazy.isOpen && PlayerInfo_Crazy.consume > 0;
	}
}


public class RedDotCtrl_Destroy : RedDotCtrl
{
	protected override bool IsVisible()
	{
		return PlayerInfo_Destroy.isOpen && PlayerInfo_Destroy.consume > 0;
	}
}


public class RedDotCtrl_Weapon : RedDotCtrl
{
	protected override bool IsVisible()
	{
		if(WeaponAssembly.IsUpgradeWeapon(PlayerInfo.EquipedMainWeapon))
		{
			return true;
		}

		// A secondary slot value of -1 is skipped.
		if(PlayerInfo.EquipedSecondaryWeapon != -1 && WeaponAssembly.IsUpgradeWeapon(PlayerInfo.EquipedSecondaryWeapon))
		{
			return true;
		}

		return false;
	}
}
	

public class RedDotCtrl_WeaponPart : RedDotCtrl
{
	/// <summary>
	/// Hidden from the Inspector; IsVisible passes both values to WeaponAssembly.
	/// </summary>
	[HideInInspector]
	public int part;
	[HideInInspector]
	public int weaponID;

	protected override bool IsVisible()
	{
		return WeaponAssembly.IsUpgradeWeaponPart(weaponID, part);
	}
}

public class RedDotCtrl_WeaponShop : RedDotCtrl
{
	[HideInInspector]
	public int weaponID;

	protected override bool IsVisible()
	{
		if(WeaponAssembly.IsUpgradeWeapon(weaponID))
		{
			return true;
		}

		return false;
	}
}

public class RedDotCtrl_active : RedDotCtrl
{
	protected override bool IsVisible()
	{
		return UIActiveCenter.GetActiveRedDot();
	}

	protected override bool supportEvent(string eventType)
	{
		return "EVENT_UI_RED_DOT_ACTIVE" == eventType;
	}
}


public class RedDotCtrl_monthSign : RedDotCtrl
{
	protected override bool IsVisible()
	{
		return PlayerInfo.SevenloginTime < PlayerInfo.getServer_day_zero_Timestamp() && PlayerInfo.TakeSignInData < 127;
	}
}


public class RedDotCtrl_notice : RedDotCtrl
{
	protected override bool IsVisible()
	{
		return UIActiveCenter.GetNotification();
	}

	protected override bool supportEvent(string eventType)
	{
		return "EVENT_UI_RED_DOT_NOTICE" == eventType;
	}
}


public class RedDotCtrl_package : RedDotCtrl
{
	protected override bool IsVisible()
	{
		// Scans every owned weapon by key and stops at the first one that can be interacted with;
		// an empty collection yields false.
		foreach(var temp in PlayerInfo.allWeapons)
		{
			if(UIEquipRebuilds.GetWeaponCanInteractive(temp.Key))
			{
				return true;
			}
		}

		return false;
	}
}


public class RedDotCtrl_task : RedDotCtrl
{
	protected override bool IsVisible()
	{
		return UITaskSystem.HasMainTaskCanFinish() || UITaskSystem.HasDailyTaskCanFinishOrTodo();
	}
}


public class RedDotCtrl_team : RedDotCtrl
{
	protected override bool IsVisible()
	{
		// Checks both equipped weapon IDs before armor; if either passes, the rest is skipped.
		if(UIEquipRebuilds.GetWeaponCanInteractive(PlayerInfo.EquipedMainWeapon)
			|| UIEquipRebuilds.GetWeaponCanInteractive(PlayerInfo.EquipedSecondaryWeapon))
		{
			return true;
		}

		if(PlayerInfo_Armor.IsAnyArmorCanLevelUp())
		{
			return true;
		}

		return false;
	}
}
