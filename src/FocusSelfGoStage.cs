/*
 * Runs a one-time camera focus on a unit when it appears. Start removes the component for certain
 * object names whose paired level is already passed, then starts delayFocusEnd. The coroutine can
 * show a boss warning, waits delayFocusSelf seconds, and shows a monster warning for those names
 * whose level is not yet passed. It then asks the player camera to focus on focusGameObject or
 * this transform, slows the game for the come plus keep time, and destroys itself.
 */
using UnityEngine;
using System.Collections;

public class FocusSelfGoStage : MonoBehaviour {

    [SerializeField]
    private Transform focusGameObject;

    [HideInInspector]
    public bool goStage = true;

    public float focusComeTime = 0.5f;
    public float focusKeepTime = 2.5f;
    public float focusRecoverTime = 0.5f;
    public float fovEnd = 5;

    public float speedDownScale = 0.2f;

    public bool ShowWarning = false;
    public float DestroyTime;

    public Vector3 offset = new Vector3(0, 1.2f, 0);
    public float delayFocusSelf = 1.2f;

    void Start()
    {
        // Each name is paired with a level ID. Destroy(this) removes only this component and is
        // deferred to the end of the frame, so the coroutine below still starts and runs up to its
        // first yield.
        if (gameObject.name == "SNI7")
        {
            if (PlayerInfo.IsLevelPassed(1104))
            {
                Destroy(this);
            }
        }
        else if (gameObject.name == "TATA"){
            if (PlayerInfo.IsLevelPassed(2103))
            {
                Destroy(this);
            }
        }
        else if (gameObject.name == "THN")
        {
            if (PlayerInfo.IsLevelPassed(4101))
            {
                Destroy(this);
            }
        }
        else if (gameObject.name == "RPG_JX")
        {
            if (PlayerInfo.IsLevelPassed(4102))
            {
                Destroy(this);
            }
        }
        else if (gameObject.name == "ZombieMale_JX")
        {
            if (PlayerInfo.IsLevelPassed(3101))
            {
                Destroy(this);
            }
        }
        else if (gameObject.name == "ZombieSpider_JX")
        {
            if (PlayerInfo.IsLevelPassed(3104))
            {
                Destroy(this);
            }
        }
        else if (gameObject.name == "turret_NewAI_JX")
        {
            if (PlayerInfo.IsLevelPassed(5101))
            {
                Destroy(this);
            }
        }
        else if (gameObject.name == "transporter")
        {
            if (PlayerInfo.IsLevelPassed(1105))
            {
                Destroy(this);
            }
        }

        StartCoroutine(delayFocusEnd());
    }

    IEnumerator delayFocusEnd()
    {
        if (ShowWarning)
        {
            // The boss warning is sent before any delay and receives DestroyTime.
            UIHelper.SendMsgToUI("UIMain", "ShowBossWarning", DestroyTime);
        }

        // With delayFocusSelf at 0 or less, the name checks are skipped and the focus starts in
        // the same frame.
        if (delayFocusSelf > 0)
        {
            yield return new WaitForSeconds(delayFocusSelf);

            // Uses the same name and level pairs as Start except transporter, which gets no
            // warning here.
            if (gameObject.name == "SNI7")
            {
                if (!PlayerInfo.IsLevelPassed(1104))
                {
                    UIHelper.SendMsgToUI("UIMain", "ShowMonsterWarning","jujishou");
                }
            }
            else if (gameObject.name == "TATA")
            {
                if (!PlayerInfo.IsLevelPassed(2103))
                {
                    UIHelper.SendMsgToUI("UIMain", "ShowMonsterWarning", "jiqiangshou");
                }
            }
            else if (gameObject.name == "THN")
            {
                if (!PlayerInfo.IsLevelPassed(4101))
                {
                    UIHelper.SendMsgToUI("UIMain", "ShowMonsterWarning", "naima");
                }
            }
            else if (gameObject.name == "RPG_JX")
            {
                if (!PlayerInfo.IsLevelPassed(4102))
                {
                    UIHelper.SendMsgToUI("UIMain", "ShowMonsterWarning", "daodanbin");
                }
            }
            else if (gameObject.name == "ZombieMale_JX")
            {
                if (!PlayerInfo.IsLevelPassed(3101))
                {
                    UIHelper.SendMsgToUI("UIMain", "ShowMonsterWarning", "ZombieMale");
                }
            }
            else if (gameObject.name == "ZombieSpider_JX")
            {
                if (!PlayerInfo.IsLevelPassed(3104))
                {
                    UIHelper.SendMsgToUI("UIMain", "ShowMonsterWarning", "ZombieSpider");
                }
            }
            else if (gameObject.name == "turret_NewAI_JX")
            {
                if (!PlayerInfo.IsLevelPassed(5101))
                {
                    UIHelper.SendMsgToUI("UIMain", "ShowMonsterWarning", "Turret");
                }
            }
        }

        // Falls back to this object's transform when no focus object is set. The camera receives
        // the come, keep and recover times and the final field of view.
        PlayerController.Instance.playerCamera.FocusTargteGoStageStart((focusGameObject != null ? focusGameObject : transform), offset, focusComeTime, focusKeepTime, focusRecoverTime, fovEnd);

        // Slows the game to speedDownScale for the come plus keep time, 0.5 + 2.5 = 3 seconds with
        // the defaults.
        GameManager.DelayGameSpeed(speedDownScale, focusComeTime + focusKeepTime);

        // Removing the component means the focus plays only once for this object.
        Destroy(this);
    }
	
}
