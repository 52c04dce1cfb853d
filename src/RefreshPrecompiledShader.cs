/*
 * Its Awake is empty, so the component does nothing at runtime.
 */
using UnityEngine;

public class RefreshPrecompiledShader : MonoBehaviour
{
void Awake()
{
}
}
