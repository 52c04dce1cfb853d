using UnityEngine;

/// <summary>
/// Filter buttons over a list: button 0 passes -1 (show all) to the callback, button i passes the
/// type i - 1.
/// </summary>
public class ScreenBtn : MonoBehaviour
{
	public UIButton[] m_btnList_btn;
	public Callback<int> m_callback;

	void Start()
	{
		for (int i = 0; i < m_btnList_btn.Length; i++)
		{
			int type = i - 1;
			UIHelper.AddBtnClickEventListener(m_btnList_btn[i], go =>
			{
				if (m_callback != null)
					m_callback(type);
			});
		}
	}
}
