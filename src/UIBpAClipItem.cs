/*
 * A list row for one item that sends its template and wanted count to the owner when its organize
 * button is clicked.
 */
using UnityEngine;

public class UIBpAClipItem : UIBase {
	public UILabel name;
	public UILabel kind;
	public UILabel firevalue;
	public UILabel ownValue;
	public UISprite icon;
	public UIButton organize;

	public int itemId;
	public int wantNum;
	public ItemTemplate template;
	public Callback<ItemTemplate,int> onSendOrganizeMsg;

	protected override void Awake () {
		RegisterEvent();
	}
	void Start () {
	
	}
	protected override void RegisterEvent ()
    {
		UIHelper.AddBtnClickEventListener(organize,OnClickOrganize);
	}

	// Update is called once per frame
	void Update () {
	
	}

	void OnClickOrganize(GameObject go)
	{
		// The owner must assign onSendOrganizeMsg before any click reaches this row.
		onSendOrganizeMsg.Invoke(template, wantNum);
	}
}
