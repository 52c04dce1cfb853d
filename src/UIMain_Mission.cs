/*
 * Lists the current missions in a fixed set of three UI rows. Start publishes the instance through
 * the static field and fills one row per mission in list order. It colors each row by main or
 * branch mission, hides the rows left over, and then calls UpdateMission to write the progress
 * counts. OnDestroy clears the static field.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIMain_Mission : MonoBehaviour {
    public static UIMain_Mission m_UIMain_Mission;

    [Serializable]
    public class UIMissionInfoLine {
        public Transform parent;
        public UILabel uiName;
        public UILabel uiFinishedNum;
    }
    public UIMissionInfoLine[] uiMissionInfoLine = new UIMissionInfoLine[3];

    void Start () {
        m_UIMain_Mission = this;
        List<Mission> missions = MissionSystem.Instance.allMissions;
        int index = 0;
        for ( int i = 0; i < missions.Count; ++i ) {
            Mission mission = missions[i];
            UIMissionInfoLine missionUI = uiMissionInfoLine[index++];
            UIHelper.SetVisible( missionUI.parent.gameObject, true );
            UIHelper.SetLabelText( missionUI.uiName, mission.missionName );
            if ( mission.isMainMission ) {
                UIHelper.SetLabelColor( missionUI.uiName, G_CONST.COLOR_MAIN_MISSION );
                UIHelper.SetLabelColor( missionUI.uiFinishedNum, G_CONST.COLOR_MAIN_MISSION );
            } else {
                UIHelper.SetLabelColor( missionUI.uiName, G_CONST.COLOR_BRANCH_MISSION );
                UIHelper.SetLabelColor( missionUI.uiFinishedNum, G_CONST.COLOR_BRANCH_MISSION );
            }
            // The count starts empty and is filled by the UpdateMission call at the end of Start.
            UIHelper.SetLabelText( missionUI.uiFinishedNum, String.Empty );
        }
        for ( int i = index; i < uiMissionInfoLine.Length; ++i ) {
            UIMissionInfoLine missionUI = uiMissionInfoLine[i];
            UIHelper.SetVisible( missionUI.parent.gameObject, false );
        }
        UpdateMission( missions );
	}
	
	void Update () {
	
	}

    /// <summary>
    /// Rows are matched by list position, so the list must keep the order used in Start; a mission
    /// at 2 of 5 reads 2/5.
    /// </summary>
    public void UpdateMission( List<Mission> m_Mission ) {
        for ( int i = 0; i < m_Mission.Count; ++i ) {
            UIMissionInfoLine missionUI = uiMissionInfoLine[i];
            UIHelper.SetLabelText( missionUI.uiFinishedNum, String.Format( "{0}/{1}", m_Mission[i].numCurrent, m_Mission[i].numNeedToDo ) );
        }
    }
    void OnDestroy() {
        m_UIMain_Mission = null;
    }
}
