/*
 * Shows the result screen of the destroy battle mode. Start lays out digit sprites for the monster
 * score and fills up to ten drop slots from the static dropItems list. Once StartShowScore is
 * called, Update counts the shown score up from zero to the final value over AnimationTime
 * seconds. ContinuePlay then returns to the mode's selection UI by reloading the function scene.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIWin_Destroy : UIBase
{
	public List<UIWin_Destroy.C_DropMoney> m_DropMoney = new List<UIWin_Destroy.C_DropMoney>();

	public GameObject m_scoreNum_node_gameboject;

	public UISprite[] m_score_Num_sprite;

	private int numlength;

	private int showScore;

	private bool showScoreNumStart;

	private float AnimationTime = 1.5f;

	private float AnimationCurScore;

	private float AnimationCurTime;

	/// <summary>
	/// Static, so another part of the game can set it before this screen starts. Start reads it
	/// without a null check in destroy battle mode.
	/// </summary>
	public static List<ItemData> dropItems;

	private void OnEnable()
	{
		if (UIFunctionRoot.Instance != null)
		{
			UIFunctionRoot.Instance.SetTopUIVisible(false);
		}
	}

	private void OnDisable()
	{
		SoundManager.SetVolumeMusic(1f);
	}

	private void Start()
	{
		if (GameMode.LastGameMode == eGameMode.DestroyBattle)
		{
			this.setScoreNumPos(DestroyBattle.m_DestroyBattle.m_MonsterScore);
			for (int i = 0; i < UIWin_Destroy.dropItems.Count; i++)
			{
				ItemTemplate itemTemplate;
				Item.GetItemTemplate(UIWin_Destroy.dropItems[i].id, out itemTemplate);
				if (itemTemplate != null)
				{
					UIHelper.SetVisible<UISprite>(this.m_DropMoney[i].m_Item, true);
					UIHelper.SetSprite(this.m_DropMoney[i].m_Item, itemTemplate.icon, null, false);
					UIHelper.SetSprite(this.m_DropMoney[i].m_ItemBgk, itemTemplate.coloricon, null, false);
					UIHelper.SetLabelText(this.m_DropMoney[i].m_ItemName, LanguageParser.TranslateLanguageID(itemTemplate.name));
					UIHelper.SetLabelText(this.m_DropMoney[i].m_ItemCount, UIWin_Destroy.dropItems[i].number.ToString());
				}
			}
			// Hides the remaining slots up to index 9, so m_DropMoney must hold at least ten
			// entries.
			for (int j = UIWin_Destroy.dropItems.Count; j < 10; j++)
			{
				UIHelper.SetVisible<UISprite>(this.m_DropMoney[j].m_Item, false);
			}
		}
	}

	private void Update()
	{
		if (this.showScoreNumStart)
		{
			this.AnimationCurTime += Time.deltaTime;
			if (this.AnimationCurTime >= this.AnimationTime)
			{
				this.showScoreNumStart = false;
				this.showScoreNum(this.showScore);
			}
			else
			{
				// Linear count-up. For example, a score of 200 with 0.75 s of 1.5 s elapsed shows
				// 100. Once time runs out the exact score is shown and the flag stops further
				// updates.
				this.showScoreNum((int)(this.AnimationCurTime / this.AnimationTime * (float)this.showScore));
			}
		}
	}

	private void setScoreNumPos(int num)
	{
		this.showScore = num;
		// A zero score keeps only the first (ones) sprite at the leftmost offset.
		if (this.showScore == 0)
		{
			for (int i = 0; i < this.m_score_Num_sprite.Length; i++)
			{
				this.m_score_Num_sprite[i].gameObject.SetActive(false);
			}
			this.m_scoreNum_node_gameboject.transform.localPosition = new Vector3(-150f, 0f, 0f);
			this.m_score_Num_sprite[0].gameObject.SetActive(true);
		}
		else
		{
			for (int j = 0; j < this.m_score_Num_sprite.Length; j++)
			{
				// Sprite j is enabled while num is at least 10^j, so the enabled count equals the
				// digit count. The node moves 25 units right per extra digit. For example, 345
				// enables sprites 0 to 2 and gives x = -150 + 50 = -100.
				if ((double)num / Math.Pow(10.0, (double)j) >= 1.0)
				{
					this.numlength = j;
					this.m_scoreNum_node_gameboject.transform.localPosition = new Vector3((float)(-150 + 25 * j), 0f, 0f);
					this.m_score_Num_sprite[j].gameObject.SetActive(true);
				}
				else
				{
					this.m_score_Num_sprite[j].gameObject.SetActive(false);
				}
			}
		}
	}

	private void StartShowScore()
	{
		this.showScoreNumStart = true;
	}

	private void showScoreNum(int num)
	{
		for (int i = 0; i < this.m_score_Num_sprite.Length; i++)
		{
			// Sprite i holds the i-th digit from the right. For example, 345 at i = 1 gives
			// shifted 34 and digit 4. Positions beyond the number's length get the name "0".
			int shifted = num / (int)Math.Pow(10.0, (double)i);
			if (shifted > 0)
			{
				int digit = shifted % 10;
				this.m_score_Num_sprite[i].spriteName = "White_0" + digit.ToString();
			}
			else
			{
				this.m_score_Num_sprite[i].spriteName = "0";
			}
		}
	}

	public void ContinuePlay()
	{
		if (GameMode.LastGameMode == eGameMode.DestroyBattle)
		{
			// Tells the function scene which UI to open after the reload below.
			UIFunctionRoot.mTurnUI = TurnUI.uiDestroyBattleSelect;
		}
		UIHelper.LoadLevel("GameFunction", 2);
		GameMode.IsBulletPlayingEffect = false;
	}

	[Serializable]
	public class C_DropMoney
	{
		public UISprite m_Item;

		public UISprite m_ItemBgk;

		public UILabel m_ItemName;

		public UILabel m_ItemCount;
	}
}
