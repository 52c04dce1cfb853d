using UnityEngine;

/// <summary>
/// The mercenary's speech bubble in battle; its Animator plays the bubble.
/// </summary>
public class UIMercenaryTalk : MonoBehaviour
{
	public UILabel m_MercenaryLable;
}
