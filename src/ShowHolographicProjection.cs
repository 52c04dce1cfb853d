/*
 * Activates the assigned projection object once, when this component starts.
 */
using UnityEngine;

public class ShowHolographicProjection : MonoBehaviour {
    public GameObject holographicProjection;

    void Start()
    {
        holographicProjection.SetActive(true);
    }
}
