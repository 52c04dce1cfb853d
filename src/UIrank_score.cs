/*
 * Forwards showStart to the UIRankPVPPower on m_parent_node_gameobject to start its number
 * display.
 */
using UnityEngine;

public class UIrank_score : MonoBehaviour {

    public GameObject m_parent_node_gameobject;

	void Start() {
	
	}

	void Update() {
	
	}

    void showStart()
    {
        m_parent_node_gameobject.GetComponent<UIRankPVPPower>().startShowNum();
    }
}
