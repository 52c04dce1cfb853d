/*
 * Keeps scene-wide registries of AIController and AIControllerSmart instances behind a static
 * Instance set in Awake and cleared in OnDestroy. Controllers add themselves in Start and remove
 * themselves on destroy; the methods here then broadcast events, freeze or unfreeze every unit,
 * force end behaviors or destroy plain units, skipping list entries whose objects are already
 * destroyed.
 */
using System.Collections.Generic;
using UnityEngine;

public class AISystem : MonoBehaviour
{

    [HideInInspector]
    public System.Collections.Generic.List<AIController> aiControllers;
    [HideInInspector]
    public System.Collections.Generic.List<AIControllerSmart> aiSmartControllers;
    static AISystem instance = null;

    public static AISystem Instance { get { return instance; } }

    /// <summary>
    /// Unity runs scene objects' Awake before any Start, so the lists exist before controllers
    /// placed in the scene register.
    /// </summary>
    void Awake()
    {
        aiControllers = new List<AIController>();
        aiSmartControllers = new List<AIControllerSmart>();
        instance = this;
    }

    void OnDestroy()
    {
        instance = null;
    }

    public void DestoryEnemyObject()
    {
        // Destroy takes effect at the end of the frame, so controllers' OnDestroy removals do not
        // change the list during this loop; only plain controllers are destroyed.
        for (int i = 0; i < aiControllers.Count; ++i)
        {
			if (aiControllers [i]) 
			{
				Destroy (aiControllers [i].gameObject);
			}
        }
    }

    public void RegisterAIController(AIController controller)
    {
        if (aiControllers.Contains(controller) == false)
        {
            aiControllers.Add(controller);
        }

        // The UAV controller is told of each registration, including repeats.
        if (AIControllerUAV.m_AIControllerUAV != null)
            AIControllerUAV.m_AIControllerUAV.AddEnemy(controller.gameObject);
    }

    public void RegisterAIControllerSmart(AIControllerSmart controller)
    {
        if (aiSmartControllers.Contains(controller) == false)
        {
            aiSmartControllers.Add(controller);
        }

        if (AIControllerUAV.m_AIControllerUAV != null)
            AIControllerUAV.m_AIControllerUAV.AddEnemy(controller.gameObject);
    }

    /// <summary>
    /// Removing an absent controller does nothing.
    /// </summary>
    public void RemoveAIController(AIController m_Controller)
    {
        if (aiControllers.Contains(m_Controller))
        { 
            aiControllers.Remove(m_Controller);
        }
    }

    public void RemoveAIControllerSmart(AIControllerSmart m_Controller)
    {
        if (aiSmartControllers.Contains(m_Controller))
        {
            aiSmartControllers.Remove(m_Controller);
        }
    }

    /// <summary>
    /// Handlers must not register or remove controllers while this runs, since changing a List
    /// during foreach throws.
    /// </summary>
    public void OnEvent(AIEvent e)
    {

        foreach (AIController control in aiControllers)
        {
            if (control != null)
            {
                control.OnEvent(e);
            }
        }

        foreach (AIControllerSmart control in aiSmartControllers)
        {
            if (control != null)
            {
                control.OnEvent(e);
            }
        }
    }

    public void OnRangeEvent(AIEvent e, Vector3 positon, float range, System.Predicate<AIController> filter = null)
    {
        foreach (AIController control in aiControllers)
        {
            if (control != null)
            {
                // Distance must be strictly below range: with range 5, a unit exactly 5 away is
                // skipped; smart controllers never receive range events.
                if ((control.gameObject.transform.position - positon).magnitude < range)
                {
                    if (filter == null || filter(control))
                    {
                        control.OnEvent(e);
                    }
                }
            }
        }
    }

    //useless
    public void InvalidAIDamage()
    {

    }

    public void FreezeAllStart(bool freze_animation)
    {
        foreach (AIController control in aiControllers)
        {
            if (control != null)
            {
                control.FreezeStart(freze_animation);
            }
        }
        foreach (AIControllerSmart control in aiSmartControllers)
        {
            if (control != null)
            {
                control.FreezeStart(freze_animation);
            }
        }
    }

    
    /// <summary>
    /// Enables each end behavior without disabling the current one or changing currentBehavior, so
    /// both may run together.
    /// </summary>
    public void AllAIDead()
    {
        foreach (AIController control in aiControllers)
        {
            if (control != null)
            {
                if (control.endBehavior != null)
                {
                    control.endBehavior.enabled = true;
                }
            }
        }
        foreach (AIControllerSmart control in aiSmartControllers)
        {
            if (control != null)
            {
                if (control.endBehavior != null)
                {
                    control.endBehavior.Enabled = true;
                }
            }
        }
    }

    public void FreezeAllEnd()
    {
        foreach (AIController control in aiControllers)
        {
            if (control != null)
            {
                // Both speeds are restored, so units frozen with animation left running get
                // whatever animator speed was saved earlier.
                control.FreezeEnd(true, true);
            }
        }
        foreach (AIControllerSmart control in aiSmartControllers)
        {
            if (control != null)
            {
                control.FreezeEnd(true, true);
            }
        }

    }
}
