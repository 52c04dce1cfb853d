/*
 * Plays a sprite-sheet animation by showing one cell of a tileX by tileY grid through the
 * material's texture scale and offset. It steps once on Start, and again each time more than
 * interval seconds build up while auto is on. i walks the columns and j the rows, wrapping back to
 * the first cell after the last.
 */
using UnityEngine;

public class UVAnimation : MonoBehaviour
{
	
	public int tileX = 1;
	public int tileY = 1;

    private int i = 0;
    private int j = 0;

	public bool reverse = false;//false:正向渐变  true:反向渐变
    public bool auto = false;//是否自动播放
    public float interval = 0f;//播放间隔时间
    private float timeAccum = 0f;

    void Awake()
    {

    }


	void Start ()
    {
        nextTileUV();
	}
	
	void Update ()
    {
        if (auto)
        {
            timeAccum += Time.deltaTime;
            if (timeAccum > interval)
            {
                timeAccum = 0f;
                nextTileUV();
            }
        }
	}

	public void nextTileUV()
	{
		if (null != renderer && null != renderer.material)
		{
			float uCellLength = 1.0f / tileX ;
			float vCellLength = 1.0f / tileY ;
						
			if(reverse)
			{
				renderer.material.mainTextureScale = (new Vector2(uCellLength, vCellLength));				
				// With tileX 4 and tileY 2 at i 1, j 0, the reversed offset is (0.5, 0): columns
				// are mirrored and rows counted from the bottom.
				renderer.material.mainTextureOffset = (new Vector2((tileX - 1 - i) * uCellLength, j * vCellLength));
			}
			else
			{
				renderer.material.mainTextureScale = (new Vector2(uCellLength, vCellLength));
				// For the same cell the forward offset is (0.25, 0.5); since v grows upward, j 0
				// is the top row.
				renderer.material.mainTextureOffset = (new Vector2(i * uCellLength, (tileY - 1 - j) * vCellLength));
			}
			
			// Each call moves one column; after the last column, i returns to 0 and j moves down a
			// row.
			if (++i >= tileX)
			{
				i = 0;
				if(++j >= tileY)
				{
					j = 0;
				}
			}
		}
	}
}
