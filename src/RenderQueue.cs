/*
 * Sets this object's material render queue to queue once at start.
 */
using UnityEngine;

public class RenderQueue : MonoBehaviour
{
    public int queue = 3000;

    void Start()
    {
        if (renderer != null)
        {
            renderer.material.renderQueue = queue;
        }
    }

    void Update()
    {
    }
}
