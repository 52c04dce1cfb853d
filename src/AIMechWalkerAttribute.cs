/*
 * Adds two fire point transforms to AICharacterAttribute; Awake only calls the base.
 */
using UnityEngine;

public class AIMechWalkerAttribute : AICharacterAttribute {

    public Transform firePoint1;
    public Transform firePoint2;

    protected override void Awake()
    {
        base.Awake();
    }
}
