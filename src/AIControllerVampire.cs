/*
 * Runs a boss as a chain of behaviors that hand control back here whenever one finishes.
 * ConstructBehaviorPool builds every behavior from the serialized config groups and gives each one
 * a single Done trigger. OnBehaviorOver is called as each behavior ends and writes that trigger's
 * target to choose what runs next. There are two graphs. The tutorial one, chosen when the current
 * level id unpacks to l==1 and a==1, keeps the boss from dying, and Update ends that fight at 35%
 * HP. The normal one cycles idle, a tracer, a pause and a random attack. m_IsFirstCome and
 * m_ExceptNumber carry choices from one call to the next.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;

public class AIControllerVampire : AIControllerSmart
{
    #region 攻擊
    /// <summary>
    /// Handed field by field to the missile behavior's InitCustomizedParam when the pool is built.
    /// </summary>
    [Serializable]
    public class MissileConfig
    {
        public BallisticMissile missilePrefab_;
        public float rocketSpeed_;
        public AudioClip attackAduioClip_;
        public string alertSpriteName_;
    }

    /// <summary>
    /// Handed field by field to the laser behavior when the pool is built.
    /// </summary>
    [Serializable]
    public class LaserConfig
    {
        public GameObject laserPrefab_;
        public GameObject fireEffectPrefab_;
        public float laserStayTime_;
        public AudioClip attackAudioClip_;
    }

    /// <summary>
    /// Handed in this order to the summoning behavior's InitCustomizedParam when the pool is built.
    /// </summary>
    [Serializable]
    public class CallingConfig
    {
        public GameObject m_CallingMonster;
        public Transform m_CallingPoint;
        public GameObject m_CallingEffect;
    }

    /// <summary>
    /// Shared by all four tracer behaviors, which differ only in which m_TracerPoint entry they
    /// receive. m_DisappeareEffect, m_EffectPoint and m_Target are also used directly when the
    /// tutorial fight ends.
    /// </summary>
    [Serializable]
    public class TracerConfig
    {
        public List<Transform> m_TracerPoint;
        public Transform m_EffectPoint;
        public GameObject m_DisappeareEffect;
        public GameObject m_TracerEffect;
        public GameObject m_Target;
        public float m_DisappeareTime = 1.0f;
    }

    /// <summary>
    /// Handed to the bomb-attack behavior when the pool is built.
    /// </summary>
    [Serializable]
    public class BoomAttackConfig
    {
        public GameObject m_HoldEffect;
        public GameObject m_BoomEffect;
        public Transform m_BoomEffectPosition;
        public BallisticMissile m_MissilePrefab;
    }

    #endregion
	/// <summary>
	/// IDLESing is the tutorial start state. In the normal graph it is the pause after each tracer
	/// that leads into a random attack.
	/// </summary>
	public AIBehaviorSmart IDLESing;
	/// <summary>
	/// IDLETwo is the tutorial hub that every tutorial action returns to.
	/// </summary>
	public AIBehaviorSmart IDLETwo;
    /// <summary>
    /// IDLE is the normal-mode start state and the state every attack returns to.
    /// </summary>
    public AIBehaviorSmart IDLE;
    public AIBehaviorSmart FIREMISSILE;
    public AIBehaviorSmart LASER;
    public AIBehaviorSmart CALLINGMONSTER;
    public AIBehaviorSmart BOOMATTACK;
    public AIBehaviorSmart TRACER;
	public AIBehaviorSmart TRACER2;
	public AIBehaviorSmart TRACER3;
    public AIBehaviorSmart TRACER4;
    public AIBehaviorSmart DEAD;

    public MissileConfig m_MissileConfig;
    public LaserConfig m_LaserConfig;
    public CallingConfig m_CallingConfig;
    public TracerConfig m_TracerConfig;
    public BoomAttackConfig m_BoomAttackConfig;

    public DeadRagdoll m_DeadRogdoll;
    public AudioClip[] m_DeadAudioClip;

	public AudioClip m_FireMissileLanguage;
	public AudioClip m_FireLaserLanguage;
	public AudioClip m_CallingMonstersLanguage;
	public AudioClip m_BoomAttackLanguage;
	public AudioClip[]  m_TracerLanguage;

	/// <summary>
	/// Set by Update once the tutorial boss drops to 35% HP or below. OnBehaviorOver uses it to end
	/// the mission.
	/// </summary>
	[HideInInspector]
	public bool m_IsBossDead = false;

	/// <summary>
	/// Refreshed in OnEnable and at the start of each OnBehaviorOver.
	/// </summary>
	[HideInInspector]
	public float m_HP;
	/// <summary>
	/// Ratio of current to max HP, refreshed every frame in Update as well.
	/// </summary>
	[HideInInspector]
	public float m_HPPercent;

	/// <summary>
	/// Number of the tracer picked last, which is left out of the next draw. -1 matches no
	/// candidate, so the first draw sees them all.
	/// </summary>
	[HideInInspector]
	public int m_ExceptNumber = -1;

	/// <summary>
	/// True until the first tracer sequence has run. It is cleared when the tutorial TRACER first
	/// finishes or, in normal mode, when IDLE first finishes.
	/// </summary>
	[HideInInspector]
	public bool m_IsFirstCome = true;

    /// <summary>
    /// Reads the config groups, so they must be filled in the inspector before this runs. Each
    /// trigger is created with false and Done and no target; OnBehaviorOver fills in targetBehavior
    /// every time a behavior ends.
    /// </summary>
    protected override void ConstructBehaviorPool()
    {
        behaviorList = new List<AIBehaviorSmart>();
        AIBehaviorTriggerSmart trigger = null;

		IDLETwo = new BehaviorIdleSmart(animator, this, aiCharacterAttribute, this.gameObject);
		((BehaviorIdleSmart)IDLETwo).InitCustomizedParam(3f,false,0.0f,0f);
		behaviorList.Add(IDLETwo);
		trigger = new AIBehaviorTriggerSmart(false, BehaviorTriggerType.Done);
		IDLETwo.InsertNextBehaviorTrigger(trigger);

		IDLESing = new BehaviorIdleSmart(animator, this, aiCharacterAttribute, this.gameObject);
		((BehaviorIdleSmart)IDLESing).InitCustomizedParam(1f, false, 0f, 0f);
		behaviorList.Add(IDLESing);
		trigger = new AIBehaviorTriggerSmart(false, BehaviorTriggerType.Done);
		IDLESing.InsertNextBehaviorTrigger(trigger);

        IDLE = new BehaviorIdleSmart(animator, this, aiCharacterAttribute, this.gameObject);
        ((BehaviorIdleSmart)IDLE).InitCustomizedParam(2f, false, 0f, 0f);
        behaviorList.Add(IDLE);
		trigger = new AIBehaviorTriggerSmart(false, BehaviorTriggerType.Done);
		IDLE.InsertNextBehaviorTrigger(trigger);

        FIREMISSILE = new BehaviorFireMissileSmart(animator, this, aiCharacterAttribute, this.gameObject);
        ((BehaviorFireMissileSmart)FIREMISSILE).InitCustomizedParam(m_MissileConfig.missilePrefab_,
            m_MissileConfig.rocketSpeed_, m_MissileConfig.attackAduioClip_,m_MissileConfig.alertSpriteName_);
        behaviorList.Add(FIREMISSILE);
        trigger = new AIBehaviorTriggerSmart(false, BehaviorTriggerType.Done);
        FIREMISSILE.InsertNextBehaviorTrigger(trigger);



        LASER = new BehaviorFireLaserSmart(animator, this, aiCharacterAttribute, this.gameObject);
        ((BehaviorFireLaserSmart)LASER).InitCustomizedParam(m_LaserConfig.laserPrefab_, m_LaserConfig.fireEffectPrefab_,
           m_LaserConfig.laserStayTime_, m_LaserConfig.attackAudioClip_);
        behaviorList.Add(LASER);
        trigger = new AIBehaviorTriggerSmart(false, BehaviorTriggerType.Done);
        LASER.InsertNextBehaviorTrigger(trigger);

        CALLINGMONSTER = new BehaviorCallingMonstersSmart(animator, this, aiCharacterAttribute, this.gameObject);
        ((BehaviorCallingMonstersSmart)CALLINGMONSTER).InitCustomizedParam(m_CallingConfig.m_CallingMonster, m_CallingConfig.m_CallingPoint, m_CallingConfig.m_CallingEffect);
        behaviorList.Add(CALLINGMONSTER);
        trigger = new AIBehaviorTriggerSmart(false, BehaviorTriggerType.Done);
        CALLINGMONSTER.InsertNextBehaviorTrigger(trigger);

        TRACER = new BehaviorTracerSmart(animator, this, aiCharacterAttribute, this.gameObject);
        ((BehaviorTracerSmart)TRACER).InitCustomizedParam(m_TracerConfig.m_Target, m_TracerConfig.m_TracerPoint[0], m_TracerConfig.m_EffectPoint, m_TracerConfig.m_DisappeareEffect, m_TracerConfig.m_TracerEffect, m_TracerConfig.m_DisappeareTime);
        behaviorList.Add(TRACER);
        trigger = new AIBehaviorTriggerSmart(false, BehaviorTriggerType.Done);
        TRACER.InsertNextBehaviorTrigger(trigger);


		TRACER2 = new BehaviorTracerSmart(animator, this, aiCharacterAttribute, this.gameObject);
		((BehaviorTracerSmart)TRACER2).InitCustomizedParam(m_TracerConfig.m_Target, m_TracerConfig.m_TracerPoint[1], m_TracerConfig.m_EffectPoint, m_TracerConfig.m_DisappeareEffect, m_TracerConfig.m_TracerEffect, m_TracerConfig.m_DisappeareTime);
		behaviorList.Add(TRACER2);
		trigger = new AIBehaviorTriggerSmart(false, BehaviorTriggerType.Done);
		TRACER2.InsertNextBehaviorTrigger(trigger);


		TRACER3 = new BehaviorTracerSmart(animator, this, aiCharacterAttribute, this.gameObject);
		((BehaviorTracerSmart)TRACER3).InitCustomizedParam(m_TracerConfig.m_Target, m_TracerConfig.m_TracerPoint[2], m_TracerConfig.m_EffectPoint, m_TracerConfig.m_DisappeareEffect, m_TracerConfig.m_TracerEffect, m_TracerConfig.m_DisappeareTime);
		behaviorList.Add(TRACER3);
		trigger = new AIBehaviorTriggerSmart(false, BehaviorTriggerType.Done);
		TRACER3.InsertNextBehaviorTrigger(trigger);


        TRACER4 = new BehaviorTracerSmart(animator, this, aiCharacterAttribute, this.gameObject);
        ((BehaviorTracerSmart)TRACER4).InitCustomizedParam(m_TracerConfig.m_Target, m_TracerConfig.m_TracerPoint[3], m_TracerConfig.m_EffectPoint, m_TracerConfig.m_DisappeareEffect, m_TracerConfig.m_TracerEffect, m_TracerConfig.m_DisappeareTime);
        behaviorList.Add(TRACER4);
        trigger = new AIBehaviorTriggerSmart(false, BehaviorTriggerType.Done);
        TRACER4.InsertNextBehaviorTrigger(trigger);

        BOOMATTACK = new BehaviorBoomAttackSmart(animator, this, aiCharacterAttribute, this.gameObject);
        ((BehaviorBoomAttackSmart)BOOMATTACK).InitCustomizedParam( m_BoomAttackConfig.m_MissilePrefab, m_BoomAttackConfig.m_HoldEffect, m_BoomAttackConfig.m_BoomEffect, m_BoomAttackConfig.m_BoomEffectPosition);
        behaviorList.Add(BOOMATTACK);
        trigger = new AIBehaviorTriggerSmart(false, BehaviorTriggerType.Done);
        BOOMATTACK.InsertNextBehaviorTrigger(trigger);

        DEAD = new BehaviorDieRagdollSmart(animator, this, aiCharacterAttribute, this.gameObject);
        ((BehaviorDieRagdollSmart)DEAD).InitCustomizedParam(m_DeadRogdoll, m_DeadAudioClip, 0.3f);
        behaviorList.Add(DEAD);
        trigger = new AIBehaviorTriggerSmart(false, BehaviorTriggerType.Done);
        DEAD.InsertNextBehaviorTrigger(trigger);

		int c, l, a;
		// Splits the current difficulty/area/level id into three parts. Only l and a are tested,
		// so l=1, a=1 is the tutorial fight whatever c is.
		Level.unpack_difficulty_area_level(PlayerInfo.CurrentDifficultyAreaLevelId,out c,out l,out a);
		isForTeach = (l==1&&a==1);

		// In the tutorial the fight is ended by Update's 35% HP check and ENDGAME rather than
		// through DEAD.
		if(isForTeach)
		   aiCharacterAttribute.allow_die = false;
    }

	/// <summary>
	/// AssignStartEndBehavior reads this flag, so it picks the tutorial start state only if
	/// ConstructBehaviorPool has already set it.
	/// </summary>
	bool isForTeach = false;

    protected override void AssignStartEndBehavior()
    {
		if (isForTeach)
			startBehavior = IDLESing;
		else
            startBehavior = IDLE;
        
        endBehavior = DEAD;
    }

    /// <summary>
    /// Sets trigger.targetBehavior for the behavior that just ended, then returns either that
    /// target or a probabilistic pick from the trigger. A behavior that matches no branch leaves
    /// the trigger's target as it was.
    /// </summary>
    public override void OnBehaviorOver(AIBehaviorSmart behavior, AIBehaviorTriggerSmart trigger, out AIBehaviorSmart nextBehavior)
    {
        m_HP = aiCharacterAttribute.healPoint;
        // Example: 350 of 1000 HP gives 0.35, which is not above 0.35, so the tutorial takes the
        // low-HP branch.
        m_HPPercent = aiCharacterAttribute.healPoint / aiCharacterAttribute.maxHealPoint;

		if (isForTeach)
		{
			// Above 35% HP the tutorial runs a scripted loop: IDLESing, TRACER, IDLETwo, then a
			// tracer drawn without repeats, an attack, and back to IDLETwo. IDLESing is never
			// targeted here, so it runs only once, as the start state.
			if(m_HPPercent>0.35f)
			{
				if (behavior == IDLESing)
				{
					if (m_IsFirstCome)
					{
						if (m_TracerLanguage != null)
						 {
							// Next(0, 2) returns 0 or 1, so m_TracerLanguage must hold at least
							// two clips. The null check does not cover a shorter array.
							System.Random ran = new System.Random();
							int num = ran.Next(0, 2);
							SoundManager.PlaySFX(m_TracerLanguage[num]);
						}

						trigger.targetBehavior = TRACER;
						// The first tracer shows the opening boss line. The second line follows
						// 0.7 s after this TRACER ends, through ShowTalk.
						UIMain.m_UIMain.ShowBossTalk();
					}
				}
				else if (behavior == IDLETwo)
				{
					
					// The candidates are 1 to 3 minus the last pick, so the same tracer is not
					// chosen twice in a row. After picking 2, the draw is from {1, 3}.
					// m_ExceptNumber starts at -1, so the first draw has all three.
					int[] num2 = Enumerable.ToArray<int>(Enumerable.Except<int>(Enumerable.Range(1, 3), new int[] { m_ExceptNumber }));
					// The int overload of Range excludes its max, so the index can land on any
					// entry of num2.
					int randomNumber = UnityEngine.Random.Range(0, num2.Length);
					int Idle_Number = num2[randomNumber];
					switch (Idle_Number)
					{
						case 1:
							m_ExceptNumber = 1;
							trigger.targetBehavior = TRACER;
							
							break;
						case 2:
							m_ExceptNumber = 2;
							trigger.targetBehavior = TRACER2;
							
							break;
						case 3:
							m_ExceptNumber = 3;
							trigger.targetBehavior = TRACER3;
							
							break;
					}

				   if  (m_TracerLanguage != null)
				   {
					   System.Random ran = new System.Random();
					   int num = ran.Next(0, 2);
					   SoundManager.PlaySFX(m_TracerLanguage[num]);
				   }
				}
				else if (behavior == TRACER)
				{
					// The first TRACER leads to IDLETwo and clears m_IsFirstCome. Every later
					// TRACER leads to the laser.
					if (m_IsFirstCome)
					{
					  StartCoroutine(ShowTalk(trigger));
					  m_IsFirstCome = false;
					  trigger.targetBehavior = IDLETwo;
				    }
					else
					  {
						SoundManager.PlaySFX(m_FireLaserLanguage);
						trigger.targetBehavior = LASER;
					}
				}
				else if (behavior == TRACER2)
				{
					
					// TRACER2 and TRACER3 each pick missile or laser with even odds and play the
					// matching voice clip first.
					System.Random ran = new System.Random();
					int num = ran.Next(0, 2);

					if (num == 0)
					{
						SoundManager.PlaySFX(m_FireMissileLanguage);
						trigger.targetBehavior = FIREMISSILE;
					}
					else if (num == 1)
					{
						SoundManager.PlaySFX(m_FireLaserLanguage);
						trigger.targetBehavior = LASER;
					}
				}
				else if (behavior == TRACER3)
				{
					System.Random ran = new System.Random();
					int num = ran.Next(0, 2);

					if (num == 0)
					{
						SoundManager.PlaySFX(m_FireMissileLanguage);
						trigger.targetBehavior = FIREMISSILE;
					}
					else if (num == 1)
					{
						SoundManager.PlaySFX(m_FireLaserLanguage);
						trigger.targetBehavior = LASER;
					}
				}
				else if (behavior == LASER)
				{
					trigger.targetBehavior = IDLETwo;
				}
				else if (behavior == FIREMISSILE)
				{
					trigger.targetBehavior = IDLETwo;
				}

			}
			else
			{

              // At 35% HP or below, every finished behavior leads back to IDLETwo. Once Update has
              // flagged the boss and the UI's m_IsAICon is set, the target is hidden behind the
              // disappear effect and ENDGAME finishes the mission.
              if(m_IsBossDead && UIMain.m_UIMain.m_IsAICon)
              {
				    GameObject AEffect = Instantiate(m_TracerConfig.m_DisappeareEffect, m_TracerConfig.m_EffectPoint.position, Quaternion.identity) as GameObject ;
				    m_TracerConfig.m_Target.SetActive(false);
				   	StartCoroutine(ENDGAME());
              }

				trigger.targetBehavior = IDLETwo;

			}
		}
		else
		{
				// Normal mode: IDLE leads to a tracer, a tracer leads to IDLESing, IDLESing leads
				// to one of four attacks with even odds, and every attack returns to IDLE.
				if (behavior == IDLE)
				{
					// The first IDLE always picks TRACER without setting m_ExceptNumber, so the
					// next draw can pick TRACER again.
					if (m_IsFirstCome)
					{
						m_IsFirstCome = false;

						if (m_TracerLanguage != null) {
							System.Random ran = new System.Random();
							int num = ran.Next(0, 2);
							SoundManager.PlaySFX(m_TracerLanguage[num]);
						}

						trigger.targetBehavior = TRACER;
					}
					else
					{
						// This is the same no-repeat draw as in the tutorial branch, taken over
						// Range(1, 4).
						int[] num2 = Enumerable.ToArray<int>(Enumerable.Except<int>(Enumerable.Range(1, 4), new int[] { m_ExceptNumber }));
						// Range(1, 4) yields 1 to 4 here, so after TRACER4 the draw is from {1, 2,
						// 3}.
						int randomNumber = UnityEngine.Random.Range(0, num2.Length);
						int Idle_Number = num2[randomNumber];
						switch (Idle_Number)
						{
							case 1:
								m_ExceptNumber = 1;
								trigger.targetBehavior = TRACER;
								break;
							case 2:
								m_ExceptNumber = 2;
								trigger.targetBehavior = TRACER2;
								break;
							case 3:
								m_ExceptNumber = 3;
								trigger.targetBehavior = TRACER3;
								break;
							case 4:
								m_ExceptNumber = 4;
								trigger.targetBehavior = TRACER4;
								break;
						}

						if (m_TracerLanguage != null) {
							System.Random ran = new System.Random();
							int num = ran.Next(0, 2);
							SoundManager.PlaySFX(m_TracerLanguage[num]);
						}
					}
				}
				else if (behavior == FIREMISSILE)
				{
					trigger.targetBehavior = IDLE;
				}
				else if (behavior == LASER)
				{
					trigger.targetBehavior = IDLE;
				}
				else if (behavior == CALLINGMONSTER)
				{
					trigger.targetBehavior = IDLE;
				}
				else if (behavior == BOOMATTACK)
				{
					trigger.targetBehavior = IDLE;
				}
				else if (behavior == TRACER || behavior == TRACER2 || behavior == TRACER3 || behavior == TRACER4)
				{
					trigger.targetBehavior = IDLESing;
				}
				else if (behavior == IDLESing)
				{
					
					// Next(0, 4) gives 0 to 3, one value per attack, and each attack's voice line
					// plays before the attack starts.
					System.Random ran = new System.Random();
					int num = ran.Next(0, 4);

					switch (num)
					{
						case 0:
							SoundManager.PlaySFX(m_FireMissileLanguage);
							trigger.targetBehavior = FIREMISSILE;
							break;
						case 1:
							SoundManager.PlaySFX(m_FireLaserLanguage);
							trigger.targetBehavior = LASER;
							break;
						case 2:
							SoundManager.PlaySFX(m_BoomAttackLanguage);
							trigger.targetBehavior = BOOMATTACK;
							break;
						case 3:
							SoundManager.PlaySFX(m_CallingMonstersLanguage);
							trigger.targetBehavior = CALLINGMONSTER;
							break;
					}
				}
		}
		

		
		

        // When the trigger is probabilistic, AITools picks an index into probableBehaviors, and
        // that entry's target replaces the choice made above.
        if (!trigger.useProbability)
        {
            nextBehavior = trigger.targetBehavior;
        }
        else
        {
            int index = AITools.PickUpElementByProbabilitySmart(ref trigger.probableBehaviors);
            nextBehavior = trigger.probableBehaviors[index].targetBehavior;
        }
    }

	/// <summary>
	/// Adds a tracer anchor and keeps at most five. Only the first four are read, and only if they
	/// are added before ConstructBehaviorPool runs.
	/// </summary>
	public void AddPoint(Transform tr)
	{
		if(m_TracerConfig.m_TracerPoint.Count<5)
		   m_TracerConfig.m_TracerPoint.Add(tr);
  	}

	public override void Awake ()
	{
		base.Awake ();
        // Cleared after base.Awake, so any value the base sets there is overridden.
        lookEnemyDirect = false;
	}

	/// <summary>
	/// Refreshes the HP fields and marks the boss as on the ground each time it is enabled.
	/// </summary>
	public void OnEnable()
	{
		m_HP = aiCharacterAttribute.healPoint;
		m_HPPercent = aiCharacterAttribute.healPoint / aiCharacterAttribute.maxHealPoint;
		EPosStatus = PosStatus.ON_GROUND;
	}



	public override void Update ()
	{
		base.Update ();

		m_HPPercent = aiCharacterAttribute.healPoint / aiCharacterAttribute.maxHealPoint;
        if(isForTeach)
        {
            // Runs once, guarded by m_IsBossDead. Destroying the damage receiver stops damage
            // through that component, HitDown plays, and the closing talk shows after 0.8 s.
            if (m_HPPercent <= 0.35f && !m_IsBossDead)
            {
                m_IsBossDead = true;
                AIDamageReceiverSmart damageCom = this.gameObject.GetComponent<AIDamageReceiverSmart>();
                Destroy(damageCom);
                animator.SetTrigger("HitDown");
                StartCoroutine( ShowEndTalk());

            }
        }


       
        	// While any enemy is known, every frame sends a CallCompanion event about the first
        	// one to AI within 10 units.
        	if (enemies.Count > 0 && AISystem.Instance != null)
	        	AISystem.Instance.OnRangeEvent(new AIEvent(AIEventID.CallCompanion, enemies[0]), transform.position, 10f);
        
	}


	public override void OnDestroy ()
	{
		base.OnDestroy ();
	}

    IEnumerator ShowTalk(AIBehaviorTriggerSmart trigger)
    {
        yield return new WaitForSeconds(0.7f);
        UIMain.m_UIMain.ShowBossTalk02();
    }

    IEnumerator ShowEndTalk()
    {
        yield return new WaitForSeconds(0.8f);

        UIMain.m_UIMain.ShowBossEndTalk();

    }

	/// <summary>
	/// Waits 0.8 s after the target vanishes, then completes the first mission task, marks the
	/// mission completed, shows victory and restores game speed.
	/// </summary>
	IEnumerator ENDGAME()
	{
         yield return new WaitForSeconds(0.8f);

        MissionSystem.Instance.allMissions[0].FinishTask();
        GameManager.Instance.curMissionState = MissionState.Completed;
        UIMain.m_UIMain.OnVictory();
        GameManager.RecoverGameSpeed();

	}





}
