/*
 * Forwards trigger entries to the linked AI controller's object as an OnTrigger message carrying
 * the entering collider's GameObject.
 */
using UnityEngine;

/// <summary>
/// 怪物AI触发器
/// </summary>
public class MonsterTriggerComponent : MonoBehaviour 
{
    public AIController aiController;

    void OnTriggerEnter(Collider collider)
    {
        // With no controller assigned, entries are ignored.
        if (aiController == null)
            return;

        aiController.gameObject.SendMessage("OnTrigger", collider.gameObject, SendMessageOptions.DontRequireReceiver);
    }

}
