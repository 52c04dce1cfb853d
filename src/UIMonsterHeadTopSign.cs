/*
 * Keeps a monster's on-screen markers in step with the monster: a blood bar with level and name,
 * an optional special-enemy icon, floating jump words and an off-screen direction arrow. Awake
 * builds one UI root and panel that every instance shares. OnEnable creates this instance's
 * markers under static container nodes, and OnDisable destroys them. Each Update projects the
 * binding point to screen pixels and places the markers there, hiding the blood bar when the
 * renderer is off screen or the monster is dead. While the monster is alive but off screen, the
 * arrow is placed at the screen edge toward it.
 */
using UnityEngine;

// 怪物头顶的标记（包括怪物名称、血条等）
[AddComponentMenu("Scripts/UI/UIMonsterHeadTopSign")]
public class UIMonsterHeadTopSign : UIBase
{
	/// <summary>
	/// Health source used when set; m_MonsterAttirOldMode is only consulted while this is null.
	/// </summary>
	public AICharacterAttributeSmart monsterAttri;
	public AICharacterAttribute m_MonsterAttirOldMode;
	/// <summary>
	/// Its isVisible chooses between placing the head markers and showing the direction arrow;
	/// Update does nothing while it is null.
	/// </summary>
	public Renderer monsterRenderer;

	private static string msUIName = "UIMonsterHeadTopSign";
	/// <summary>
	/// Static, so the UI root and its panel are shared by every instance and created only once.
	/// </summary>
	private static GameObject msUIObject = null;
	private static GameObject msPanel = null;

	private float mCurAccTime = 0.0f;
	private float m_StateTime = 3.0f;

	// 绑定到怪物实体上的挂接点（如头顶那个节点），如果不设置，则为该挂接点所在物体的根节点
	public Transform mBindingPoint;
	// 怪物头顶的标记是否有偏移
	public Vector3 headSignOffset = Vector3.zero;

	// 怪物血条相关
	public bool showBloodBar = false;
	public GameObject bloodBarPrefab;
	/// <summary>
	/// Shared parent for the blood bars of all instances, created under msPanel by the first
	/// InitBloodBarUI that runs.
	/// </summary>
	private static GameObject msBloodBarNode = null;
	private GameObject mBloodBar = null;
	private UIMonsterBloodBar mBloodBarScript = null;
	public Vector3 bloodBarPosOffset = Vector3.zero;//偏移

	//怪物被刺杀
	private int m_IsTarget = -1;
	public GameObject m_AssassinScanPrefab;
	private static GameObject m_AssassinScanNode;
	private GameObject m_AssassinScan;
	public Vector3 m_AssassinScanPosOffset = Vector3.zero;//偏移

	// 特殊怪头顶的标记相关
	public bool showSpecialEnemyIcon = false;
	public Vector3 specialEnemyIconOffset = Vector3.zero;
	public GameObject specialEnemyIconPrefab;	// 该标记的prefab
	public string enemyIconSpriteName = "";	// 该标记的sprite名称
	private static GameObject msSpecialEnemyIconNode = null;
	public GameObject mSpecialEnemyIcon = null;	// 该标记的实例

	// 怪物被打死之后的说话相关
	public Vector3 jumpWordOffset = Vector3.zero;
	private static GameObject msJumpWordNode = null;

	// 怪物方位标记相关
	private GameObject mPosSignSprite;                               // 怪物方向标记
	/// <summary>
	/// Used both as the load path and, after its last '/', to pick the asset name.
	/// </summary>
	private static string msPosSignSpritePath = "UI/widget/MonsterPosSign";
	/// <summary>
	/// Used as the margin that keeps the arrow inside the screen in CalcPosSignTransform.
	/// </summary>
	private Vector2 mPosSignSpriteSize;                               // 怪物方向标记大小
	public bool showPosSign = true;
	private static GameObject msPosSignNode = null;

	/// <summary>
	/// False when the arrow was never created or was destroyed in OnDisable; otherwise reports
	/// whether it is active in the hierarchy.
	/// </summary>
	public bool signSpriteVisible
	{
		get
		{
			if (mPosSignSprite == null)
			{
				return false;
			}
			else
			{
				return mPosSignSprite.gameObject.activeInHierarchy;
			}
		}
	}
	
	protected override void Awake()
	{
		InitUI();
	}

	void OnApplicationQuit()
	{
		// Camer.main上的UIMainSign会被销毁，留下没有父节点的UI
		if (msUIObject != null)
		{
			Object.Destroy(msUIObject);
			msUIObject = null;
			Resources.UnloadUnusedAssets();
		}

		// The container references are cleared so later init calls build new nodes rather than
		// reuse stale ones.
		msBloodBarNode = null;
		msJumpWordNode = null;
		msPosSignNode = null;
	}
	
	/// <summary>
	/// Runs after Awake, so msPanel already exists when the markers are parented; each Init call
	/// returns early when its show flag is off.
	/// </summary>
	void OnEnable()
    {
		InitBloodBarUI();
        InitSpecialEnemyIcon();
		InitMonsterPosSignUI();
    }
	
	void OnDisable()
	{

		// 删除怪物方向和头顶标记
		if (mPosSignSprite != null)
		{
			GameObject.Destroy(mPosSignSprite);
			mPosSignSprite = null;
		}
		// 删除怪物头顶血条标记
		if (mBloodBar!= null)
		{
			// The blood bar and assassin marker are destroyed after a 0.1 second delay, while the
			// arrow and special icon are destroyed at once.
			Object.Destroy(mBloodBar,0.1f);
			mBloodBar = null;
		}

		// 删除怪物头顶状态标记 被刺杀
		if (m_AssassinScan != null)
		{
			Object.Destroy(m_AssassinScan,0.1f);
			m_AssassinScan = null;
		}
		
		// 删除特殊怪头顶的标记
		if (specialEnemyIconPrefab != null)
		{
			Object.Destroy(mSpecialEnemyIcon);
			mSpecialEnemyIcon = null;
		}
	}

  
    void Update()
    {
		// Without a camera or renderer nothing can be projected, so the direction arrow is not
		// updated either.
		if (monsterRenderer == null || Camera.main == null)
		{
			return;
		}

		if (monsterRenderer.isVisible && IsBindingMonsterAlive())
		{
			// Markers follow the binding point when one is set, otherwise this object's own
			// transform.
			Transform trans = mBindingPoint == null ? transform : mBindingPoint;
			// 显示特殊怪标记
			if (showSpecialEnemyIcon && mSpecialEnemyIcon != null)
			{
				// The projected pixel coordinates are used directly as the icon's local position.
				Vector3 vertex = Camera.main.WorldToScreenPoint(trans.position);
				mSpecialEnemyIcon.transform.localPosition = new Vector3(vertex.x, vertex.y+1);	// 为了不重叠
				mSpecialEnemyIcon.SetActive(true);
			}

			// The bar appears only once its script reports ForceVisible; SetBloodBarProgress and
			// ShowBloodBar call SetForceVisible(true).
			if (showBloodBar && mBloodBar != null && mBloodBarScript.ForceVisible())
			{
                mBloodBar.SetActive(true);
				Vector3 vertex = Camera.main.WorldToScreenPoint(trans.position);
				mBloodBar.transform.localPosition = new Vector3(vertex.x, vertex.y+1);
			}
		}
		else
		{
			// Only the blood bar is hidden here; the special icon is deactivated separately
			// through DisableEnemyIcon.
			if (showBloodBar)
			{
				if (mBloodBar != null)
				{
					mBloodBar.SetActive(false);
				}
			}
		}

		// 更新怪物方向
		UpdatePosSign();
    }
	
	/// <summary>
	/// Prefers monsterAttri and falls back to m_MonsterAttirOldMode; with neither set the monster
	/// counts as dead, which hides the blood bar and stops the arrow from being shown or aimed.
	/// </summary>
	private bool IsBindingMonsterAlive()
	{
		if(monsterAttri != null) {
			return monsterAttri != null && monsterAttri.healPoint > 0;
		}else if(m_MonsterAttirOldMode != null){
			return m_MonsterAttirOldMode != null && m_MonsterAttirOldMode.healPoint > 0;
		}

		return false;
	}

	private void InitUI()
	{
		// Camera.main上所有的角色UI公用，一个单独的层用于显示，比如怪物头上的标记等等
		// 创建公用的UI层，只会创建一份
		if (msUIObject == null)
		{
			// The panel path looked up below must exist inside the UI returned by ShowUI.
			msUIObject = UIManager.ShowUI(msUIName);
			if (msUIObject != null)
			{
				msPanel = msUIObject.transform.Find("Camera/Anchor/Panel").gameObject;
			}
			msUIObject.transform.position = new Vector3(0, 0, -100);
		}

		// 怪物被杀显示经验
		InitJumpWordUI();
	}

	private void InitBloodBarUI()
	{
		if (showBloodBar == false)
			return;

		// 创建血条
		if (mBloodBar == null && bloodBarPrefab != null)
		{
			mBloodBar = Instantiate(bloodBarPrefab, transform.position, Quaternion.identity) as GameObject;
			if (mBloodBar != null)
			{
				mBloodBarScript = mBloodBar.GetComponent<UIMonsterBloodBar>();

				// Level and name come from whichever attribute component sits on this same object,
				// the smart one first; the name is passed through LanguageParser for display.
				if (gameObject.GetComponent<AICharacterAttributeSmart>() != null) {
					setbloodLevelName(gameObject.GetComponent<AICharacterAttributeSmart>().monster_level, LanguageParser.TranslateLanguageID(gameObject.GetComponent<AICharacterAttributeSmart>().entitly_name));
				} else {
					setbloodLevelName(gameObject.GetComponent<AICharacterAttribute>().monster_level, LanguageParser.TranslateLanguageID(gameObject.GetComponent<AICharacterAttribute>().entitly_name));
				}
				if (msBloodBarNode == null)
				{
					msBloodBarNode = new GameObject("BloodBarNode");
					if (msBloodBarNode != null && msPanel != null)
					{
						UIHelper.AttachParent(msPanel, msBloodBarNode);
					}
				}
				// Every bar goes under the one shared container, and the bar script gets a back
				// reference to this sign.
				UIHelper.AttachParent(msBloodBarNode, mBloodBar, false);
				mBloodBarScript.HeadTopSign = this;
			}
		}
	}

	public void setbloodLevelName(int level, string name)
	{
		if (mBloodBarScript)
			mBloodBarScript.SetLevelName(level, name);
	}
	
	/// <summary>
	/// With is_revive false the bar is shown and filled with current health over max health; with
	/// true it is hidden and reset through relive. Nothing happens while maxHealPoint is zero or
	/// below, which also keeps the division from using it.
	/// </summary>
	private void SetBloodBarProgress(bool is_revive)
	{
		if (mBloodBarScript == null || (monsterAttri == null && m_MonsterAttirOldMode == null))
		{
			return;
		}

		if (monsterAttri != null) {
			if (monsterAttri.maxHealPoint > 0)
			{
				if(!is_revive)
				{
					mBloodBarScript.gameObject.SetActive(true);
					mBloodBarScript.SetForceVisible(true);
					mBloodBarScript.SetBloodBar(monsterAttri.healPoint/monsterAttri.maxHealPoint);
				}
				else
				{
					mBloodBarScript.gameObject.SetActive(false);
					mBloodBarScript.SetForceVisible(false);
					mBloodBarScript.relive();
				}
			}
		} else if (m_MonsterAttirOldMode != null) {
			if (m_MonsterAttirOldMode.maxHealPoint > 0)
			{
				if(!is_revive)
				{
					mBloodBarScript.gameObject.SetActive(true);
					mBloodBarScript.SetForceVisible(true);
					mBloodBarScript.SetBloodBar(m_MonsterAttirOldMode.healPoint/m_MonsterAttirOldMode.maxHealPoint);
				}
				else
				{
					mBloodBarScript.gameObject.SetActive(false);
					mBloodBarScript.SetForceVisible(false);
					mBloodBarScript.relive();
				}
			}
		}
	}

	// 被玩家攻击
	void OnBeAttacked()
	{
		// 显示血条，并调整长度
		if (mBloodBarScript)
		{
			SetBloodBarProgress(false);
		}
	}
	
	// 被恢复法术攻击
	public void OnHeal()
	{
		// 显示血条，并调整长度
		if (mBloodBarScript)
		{
			SetBloodBarProgress(false);
		}
	}
	
	// 被复活法术攻击
	public void OnRevive()
	{
		// 显示血条，并调整长度
		if (mBloodBarScript)
		{
			// Revive passes true, so the bar is hidden and reset instead of being filled.
			SetBloodBarProgress(true);
		}
	}

	void ShowBloodBar()
	{
		if (mBloodBarScript)
		{
			mBloodBarScript.SetForceVisible(true);
		}
	}

	/// <summary>
	/// Creates the icon once, puts it under a shared container, assigns the named sprite from the
	/// main atlas and scales it to the screen width.
	/// </summary>
	private void InitSpecialEnemyIcon()
	{
		if (showSpecialEnemyIcon == false)
			return;
		
		if (mSpecialEnemyIcon == null && specialEnemyIconPrefab != null)
		{
			mSpecialEnemyIcon = Instantiate(specialEnemyIconPrefab, transform.position, Quaternion.identity) as GameObject;
			if (mSpecialEnemyIcon != null)
			{
				UISprite uis = mSpecialEnemyIcon.GetComponentInChildren<UISprite>();
                if (msSpecialEnemyIconNode == null)
				{
					msSpecialEnemyIconNode = new GameObject("SpecialEnemyIconNode");
					if (msSpecialEnemyIconNode != null && msPanel != null)
					{
						UIHelper.AttachParent(msPanel, msSpecialEnemyIconNode);
					}
				}
				UIHelper.AttachParent(msSpecialEnemyIconNode, mSpecialEnemyIcon, false);  

                uis.atlas= Resources.Load<UIAtlas>("Atlases/UIMainAtlas/UIMainAtlas");
                UIHelper.SetSprite(uis, enemyIconSpriteName);
				// Scale is relative to a 1280 pixel wide screen: 1920 pixels gives s = 1.5, and
				// 640 gives 0.5.
				float s = Screen.width / 1280f;
				Vector3 scale = new Vector3(s,s,s);
				mSpecialEnemyIcon.transform.localScale = scale;

			}
		}
    }

	void DisableEnemyIcon()
	{
		if (mSpecialEnemyIcon)
		{
			mSpecialEnemyIcon.SetActive(false);
		}
	}

	/// <summary>
	/// Reached from Awake through InitUI, so the shared container exists before ShowJumpGameObject
	/// runs on any instance.
	/// </summary>
	private void InitJumpWordUI()
	{
		// 创建跳字容器
		if (msJumpWordNode == null)
		{
			msJumpWordNode = new GameObject("JumpWordNode");
			if (msJumpWordNode != null && msPanel != null)
			{
				UIHelper.AttachParent(msPanel, msJumpWordNode);
			}
		}
	}
	
	/// <summary>
	/// Returns false and leaves obj alone when obj is null or the container is missing. Otherwise
	/// it reparents obj and places it at the screen projection of the binding point, or of this
	/// transform, with jumpWordOffset added in world units before projecting.
	/// </summary>
	public bool ShowJumpGameObject(GameObject obj)
	{
		if (obj != null && msJumpWordNode != null)
		{
			UIHelper.AttachParent(msJumpWordNode, obj);

			Vector3 screenPos;
			if (mBindingPoint != null)
			{
				screenPos = Camera.main.WorldToScreenPoint(mBindingPoint.transform.position+jumpWordOffset);
			}
			else
			{
				screenPos = Camera.main.WorldToScreenPoint(transform.position+jumpWordOffset);
			}
			obj.transform.localPosition = new Vector3(screenPos.x, screenPos.y);
			
			return true;
		}
		
		return false;
	}
	
	private void InitMonsterPosSignUI()
	{
		if (showPosSign == false)
			return;

		if (mPosSignSprite == null)
		{
			// The index just past the last '/' selects the asset name from the path.
			string fname = GameToolsOperator.GameStringOperator.getSubstringValue(msPosSignSpritePath, msPosSignSpritePath.LastIndexOf("/")+1);
			// 加载
			GameObject prefObj = SingletonClass<AssetUpdateManager<GameObject>>.instance.StartLoadAsset(SingletonClass<GameResConfig>.instance.assetFoldList[3], msPosSignSpritePath, fname);
			// The prefab is instantiated right after loading, and the loaded asset is then
			// released through UnLoad.
			mPosSignSprite = Instantiate(prefObj) as GameObject;
			SingletonClass<AssetUpdateManager<GameObject>>.instance.UnLoad(msPosSignSpritePath, fname, null, UnloadStyleMode.ForceFalse);
			if (mPosSignSprite != null)
			{
			UISprite us = mPosSignSprite.GetComponent<UISprite>();
			if (us != null)
			{
				// If no UISprite is found the size stays zero and the clamping in
				// CalcPosSignTransform applies no margin.
				mPosSignSpriteSize = new Vector2(us.width, us.height);
			}
			
				if (msPosSignNode == null)
				{
					msPosSignNode = new GameObject("PosSignNode");
					// Unlike the other containers, this one hangs under UIMain's panel, not under
					// the shared monster panel.
					if (msPosSignNode != null && UIMain.m_UIMain.m_UIPanel != null)
					{
						UIHelper.AttachParent(UIMain.m_UIMain.m_UIPanel, msPosSignNode);
					}
				}

				if (msPosSignNode != null)
				{
					UIHelper.AttachParent(msPosSignNode, mPosSignSprite);
					// Starts hidden; UpdatePosSign and CalcPosSignTransform show it when the
					// monster leaves the view.
					UIHelper.SetVisible(mPosSignSprite, false);
				}
			}
		}
	}
	
	/// <summary>
	/// Finds where the line from the screen centre toward the monster meets the screen edge. A
	/// plane through the camera, the centre of the far clip plane and the monster cuts the four
	/// edges of the far clip rectangle. Among the hits that lie within an edge, the one whose
	/// direction from the camera is closest to the monster's (largest dot product) wins and is
	/// projected to screen pixels.
	/// </summary>
	private void CalcPosSignTransform()
	{
		// 使用相机视角的一个平面来模拟方位UI标记
		Camera c = Camera.main;
		if (c == null || mPosSignSprite == null)
			return;
	
		// 相机的position
		Vector3 cameraPos = c.transform.position;
		// 相机的方向
		Vector3 cameraForward = c.transform.forward;
		Vector3 cameraRight = c.transform.right;
		Vector3 cameraUp = c.transform.up;

		// 怪物的位置
		Vector3 enemyPos = transform.position;
		// 怪物相对相机的方向
		Vector3 cameraEnemy = (enemyPos - cameraPos).normalized;

		// 相机的远剪裁平面大小，用于模拟方位UI标记与屏幕的碰撞
		float attr = c.farClipPlane;
		// 相机的远剪裁平面中点
		Vector3 point = cameraPos + cameraForward.normalized*attr;
		// 一个平面，用于模拟方位UI标记
		Plane plane = new Plane(cameraPos, point, enemyPos);

		// 相机的远剪裁平面的半高和半宽
		float hisFar = attr * Mathf.Tan(c.fieldOfView * 0.5f * Mathf.Deg2Rad);
		// Half height comes from the vertical field of view and half width from the aspect ratio:
		// a fov of 60 and far of 1000 give hisFar ≈ 577, and aspect 16/9 then gives wisFar ≈ 1026.
		float wisFar = hisFar*c.aspect;
		// 相机的远剪裁平面的四个点
		Vector3 p1 = point - wisFar*cameraRight.normalized + hisFar*cameraUp.normalized;
		Vector3 p2 = point + wisFar*cameraRight.normalized + hisFar*cameraUp.normalized;
		Vector3 p3 = point + wisFar*cameraRight.normalized - hisFar*cameraUp.normalized;
		Vector3 p4 = point - wisFar*cameraRight.normalized - hisFar*cameraUp.normalized;
		// 远剪裁平面的四条边线
		Ray ray1 = new Ray(p1, p2-p1);
		Ray ray2 = new Ray(p2, p3-p2);
		Ray ray3 = new Ray(p3, p4-p3);
		Ray ray4 = new Ray(p4, p1-p4);

		// 方位标记UI的碰撞点
		Vector3 colliFar = Vector3.zero;

		// 方位标记UI的碰撞正前方
		float maxAng = -1000.0f;
		float maxDis = 0;
		// A hit counts only inside its edge, which is 2*wisFar long for top and bottom and
		// 2*hisFar for the sides. maxAng starts below any dot product (-1 to 1), so the first
		// valid hit always wins.
		if (plane.Raycast(ray1, out maxDis) && maxDis < wisFar*2)
		{
			Vector3 tp = p1 + (p2-p1).normalized*maxDis;
			float c2p = Vector3.Dot((tp-cameraPos).normalized, cameraEnemy);
			if (c2p > maxAng)
			{
				maxAng = c2p;
				colliFar = c.WorldToScreenPoint(tp);
			}
		}
		if (plane.Raycast(ray2, out maxDis) && maxDis < hisFar*2)
		{
			Vector3 tp = p2 + (p3-p2).normalized*maxDis;
			float c2p = Vector3.Dot((tp-cameraPos).normalized, cameraEnemy);
			if (c2p > maxAng)
			{
				maxAng = c2p;
				colliFar = c.WorldToScreenPoint(tp);
			}
		}
		if (plane.Raycast(ray3, out maxDis) && maxDis < wisFar*2)
		{
			Vector3 tp = p3 + (p4-p3).normalized*maxDis;
			float c2p = Vector3.Dot((tp-cameraPos).normalized, cameraEnemy);
			if (c2p > maxAng)
			{
				maxAng = c2p;
				colliFar = c.WorldToScreenPoint(tp);
			}
		}
		if (plane.Raycast(ray4, out maxDis) && maxDis < hisFar*2)
		{
			Vector3 tp = p4 + (p1-p4).normalized*maxDis;
			float c2p = Vector3.Dot((tp-cameraPos).normalized, cameraEnemy);
			if (c2p > maxAng)
			{
				maxAng = c2p;
				colliFar = c.WorldToScreenPoint(tp);
			}
		}
		
		// 矫正位置
		colliFar.x = colliFar.x < mPosSignSpriteSize.x ? mPosSignSpriteSize.x : colliFar.x;
		// Together with the line above, clamps the point to stay at least one sprite size from
		// each screen edge; with no edge hit colliFar is still zero and ends up at the bottom-left
		// margin.
		colliFar.x = colliFar.x > Screen.width-mPosSignSpriteSize.x ? Screen.width-mPosSignSpriteSize.x : colliFar.x;
		colliFar.y = colliFar.y < mPosSignSpriteSize.y ? mPosSignSpriteSize.y : colliFar.y;
		colliFar.y = colliFar.y > Screen.height-mPosSignSpriteSize.y ? Screen.height-mPosSignSpriteSize.y : colliFar.y;

		// 方位UI相对屏幕的方向
		Vector3 cameraPosSW = new Vector3(colliFar.x - Screen.width/2f, colliFar.y - Screen.height/2f);
		float ang = 0;

		// 方位UI显示左边或者右边
		if (cameraPosSW.x < 0)
		{
			// The arrow itself sits at one of two fixed spots, left or right of centre; only its
			// child node is rotated to point toward the monster.
			mPosSignSprite.transform.localPosition = new Vector3(-250, 80, 0);
			UIHelper.SetVisible(mPosSignSprite, true);
		}
		else
		{
			mPosSignSprite.transform.localPosition = new Vector3(250, 80, 0);
			UIHelper.SetVisible(mPosSignSprite, true);
		}

		// Vector3.Angle is unsigned (0 to 180), so the sign is restored from the vertical side:
		// (-540, 240) gives about 156 degrees, while a point below centre gives a negative angle.
		ang = Vector3.Angle(Vector3.right, cameraPosSW);
		if (colliFar.y - Screen.height/2f < 0)
		{
			ang = -ang;
		}
		
		// 朝向
		mPosSignSprite.transform.FindChild("MonsterPosSignWayNode").transform.localEulerAngles = new Vector3(0, 0, ang);
	}
	
	// 更新怪物方向
	private void UpdatePosSign()
	{
		if (showPosSign == false)
			return;

		// Relies on Update having returned already when monsterRenderer is null; while the monster
		// object is inactive the arrow is left as it is.
		if(!monsterRenderer.gameObject.activeInHierarchy)
		{
			return;
		}

 		// On screen the arrow is hidden. Off screen it is activated and re-aimed only while the
 		// monster is alive, so a dead monster's arrow is neither activated nor re-aimed here.
 		if (monsterRenderer.isVisible)
		{
			// 不显示方向标记
			if (mPosSignSprite != null && mPosSignSprite.activeSelf)
			{
				mPosSignSprite.SetActive(false);
			}
		}
		else
		{
			bool isEnemyAlive = IsBindingMonsterAlive();
			
			if (mPosSignSprite != null && !mPosSignSprite.activeSelf && isEnemyAlive)
			{
				mPosSignSprite.SetActive(true);
			}

			// 显示方向标记
			if (isEnemyAlive)
			{
				CalcPosSignTransform();
			}
		}
	}
}
