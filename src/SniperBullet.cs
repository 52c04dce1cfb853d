using UnityEngine;

/// <summary>
/// One round of the sniper's ring-shaped magazine: its sprite fills the round's share of the ring,
/// turned to its place; a spent round is hidden.
/// </summary>
public class SniperBullet : MonoBehaviour
{
	public UISprite m_Bullet;

	public void init(float piece, float angle)
	{
		m_Bullet.fillAmount = piece;
		transform.localEulerAngles = new Vector3(0f, 0f, angle);
	}

	public void setState(bool loaded)
	{
		UIHelper.SetVisible(m_Bullet, loaded);
	}
}
