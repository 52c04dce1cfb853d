using UnityEngine;

/// <summary>
/// Holds shaders set in the Inspector; the component runs no code of its own.
/// </summary>
public class ShaderCollection : MonoBehaviour
{
	public Shader[] shaderCollections;
	// Use this for initialization
	void Start ()
	{
		
	}
}
