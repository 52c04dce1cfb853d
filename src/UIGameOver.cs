/*
 * Holds three zombie-mode end-of-game animation objects for death, time up and victory, each shown
 * or hidden by its own pair of methods that set it active. Awake places the panel at a fixed local
 * z offset, and the other lifecycle methods are empty.
 */
using UnityEngine;

[AddComponentMenu("Scripts/UI/UIGameOver")]
public class UIGameOver : UIBase
{
	
	public GameObject zombieModeDieAnim;
	public GameObject zombieModeTimeUpAnim;
    public GameObject zombieModeVictoryAnim;

    public void OnZombieModeDie() { zombieModeDieAnim.SetActive(true); }
	public void OnZombieModeTimeUp() { zombieModeTimeUpAnim.SetActive(true); }
	public void OnZombieModeVictory() { zombieModeVictoryAnim.SetActive(true); }

	public void HideZombieModeDie() { zombieModeDieAnim.SetActive(false); }
	public void HideZombieModeTimeUp() { zombieModeTimeUpAnim.SetActive(false); }
	public void HideZombieModeVictory() { zombieModeVictoryAnim.SetActive(false); }

    protected override void Awake()
    {
		transform.localPosition = new Vector3(0, 0, 2000-2259);
    }
	void Start ()
    {
	}

	void OnEnable()
    {
	}
	void OnDisable()
    {
	}

	void Update ()
    {
	}
}
