/*
 * Holds the player's state for the Crazy battle mode in static fields. OnInit seeds the remaining
 * entry count from module data, and OnEnter records the chosen template and loads its battle
 * level. OnRecvSettleResult then stores the wave, entry count and item rewards from the leave
 * message, clears the template and tells GameManager the mission finished.
 */
using System.Collections.Generic;
using LS;
using UnityEngine;

/// <summary>
/// 玩家信息管理器
/// </summary>
public class PlayerInfo_Crazy : MonoBehaviour
{
    private static List<ItemData> _addItemList = new List<ItemData>();

    public static List<ItemData> addItemList { get { return _addItemList; } }

    private static int _consume = 0;

    public static int consume { get { return _consume; } }

    private static int _wave = 0;

    public static int wave { get { return _wave; } }

    public static int _templateid = 0;

    public static int templateid { get { return _templateid; } }

    private static bool _isOpen = false;

    public static bool isOpen
    {
        get
        {
            if (!_isOpen)
            {
                _isOpen = TeachController.IsComplete(E_Teach.openSystemWuShuang);
            }
            return _isOpen;
        }
    }

    public static void OnInit(LSCrazyModuleData data)
    {
        _consume = data.leftEnterCount;
    }

    public static void OnEnter(int templateid)
    {
        _templateid = templateid;
        CrazyBattleConfig CrazyConfig;
        CrazyBattleConfigRead.GetCrazyBattleConfig(_templateid, out CrazyConfig);
        UIHelper.LoadLevel(CrazyConfig.m_CrazyBattleLevel, E_BackgroundType.MultiPlayerBackground);
    }

    public static void OnRecvSettleResult(MsgLeaveCrazy msg)
    {
        _wave = msg.wave;
        _consume = msg.leftEnterCount;
        _addItemList = msg.addItemsList;
        _templateid = 0;
        // GameManager may be absent; in that case only the stored results change.
        if (GameManager.Instance != null)
            GameManager.Instance.OnResponseFinishMission();
    }
}
