using UnityEngine;

//同类型的关都放在一起，关之间可以自由切换，组成一章
public enum eMissionAreaKind
{
	/// <summary>
	/// story is 0 and is the only kind, so a default field already means story.
	/// </summary>
	story,			//剧情
}
