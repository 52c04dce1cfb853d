/*
 * A component holding four static frame-timing fields and no methods.
 */
using UnityEngine;

[AddComponentMenu("Sample's Toolkit v1.0/ShowFPS")]

public class ShowFPS : MonoBehaviour
{
    static float milliSecond;
    static float fps;		//输出的FPS值
    static float deltaTime;
    static int count = 0;
}
