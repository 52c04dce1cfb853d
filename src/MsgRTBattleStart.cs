/*
 * Builds a local 1v1 PVP match on the client. The red role is the player with copies of the
 * equipped main and secondary weapons. The blue role is a generated opponent with a random name,
 * nearby levels and random weapons at the player's upgrade levels. The opponent's fighting value
 * is the player's, adjusted by the gap in gun fire power. Both roles are stored in a new RTData
 * instance, and the match UI is told to open the PVP level.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LS;

public class MsgRTBattleStart : MsgBase
{
    public MsgRTBattleStart()
    {
    }

    public LS.MessageType MessageType()
    {
        return LS.MessageType.MT_RTBattleStart;
    }

    public void OnResponse()
    {
        WeaponData mainWeaponData;
        PlayerInfo.GetWeaponData(PlayerInfo.EquipedMainWeapon, out mainWeaponData);
        WeaponData secondaryWeaponData;
        PlayerInfo.GetWeaponData(PlayerInfo.EquipedSecondaryWeapon, out secondaryWeaponData);

        RTBattleRole roleRedTeam = new RTBattleRole();
        roleRedTeam.uniqueid = 1;
        roleRedTeam.camp = 1;
        roleRedTeam.playerName = PlayerInfo.nickname;
        roleRedTeam.pveLevel = PlayerInfo.level;
        roleRedTeam.pvpLevel = PlayerInfo.GetRTBattleData().level;
        roleRedTeam.fighting = PlayerInfo.GetPlayerFightingForce(false);
        EntityAttrData.FillRTBattleMaxAttrs(roleRedTeam);
        roleRedTeam.ResetAttrs();
        // Each copy keeps the equipped weapon's Oid and template and takes over its advance and
        // star levels.
        WeaponData rrt_main = new WeaponData(mainWeaponData.Oid, mainWeaponData.itemTemplateID);
        rrt_main.weaponAdvanceLv = mainWeaponData.weaponAdvanceLv;
        rrt_main.weaponStarLv = mainWeaponData.weaponStarLv;
        WeaponData rrt_sec = new WeaponData(secondaryWeaponData.Oid, secondaryWeaponData.itemTemplateID);
        rrt_sec.weaponAdvanceLv = secondaryWeaponData.weaponAdvanceLv;
        rrt_sec.weaponStarLv = secondaryWeaponData.weaponStarLv;

        roleRedTeam.dictWeaponDatas[rrt_main.Oid] = rrt_main;
        roleRedTeam.dictWeaponDatas[rrt_sec.Oid] = rrt_sec;

        RTBattleRole roleBlueTeam = new RTBattleRole();
        roleBlueTeam.uniqueid = 2;
        roleBlueTeam.camp = 2;
        roleBlueTeam.playerName = RTConfig.RandomName();
        // Integer Range excludes its max, so the offset is -2 to 1; the result is clamped to at
        // least 1, e.g. level 2 with -2 becomes 1.
        roleBlueTeam.pveLevel = PlayerInfo.level + UnityEngine.Random.Range(-2, 2);
        if (roleBlueTeam.pveLevel < 1)
        {
            roleBlueTeam.pveLevel = 1;
        }
        roleBlueTeam.pvpLevel = PlayerInfo.GetRTBattleData().level + UnityEngine.Random.Range(-2, 2);
        if (roleBlueTeam.pvpLevel < 1)
        {
            roleBlueTeam.pvpLevel = 1;
        }
        EntityAttrData.FillRTBattleMaxAttrs(roleBlueTeam);
        roleBlueTeam.ResetAttrs();
        //给予和战斗方随机等级和人名的玩家手枪跟狙击以主角相当的强化等级的
        WeaponData mainGun = new WeaponData(mainWeaponData.Oid, RTConfig.RandomWeapon());
        mainGun.weaponAdvanceLv = mainWeaponData.weaponAdvanceLv;
        mainGun.weaponStarLv = mainWeaponData.weaponStarLv;
        WeaponData secondaryGun = new WeaponData(secondaryWeaponData.Oid, RTConfig.RandomWeapon());
        secondaryGun.weaponAdvanceLv = secondaryWeaponData.weaponAdvanceLv;
        secondaryGun.weaponStarLv = secondaryWeaponData.weaponStarLv;
        // Blue weapons are keyed by the same Oids as the red copies.
        roleBlueTeam.dictWeaponDatas[rrt_main.Oid] = mainGun;
        roleBlueTeam.dictWeaponDatas[rrt_sec.Oid] = secondaryGun;

        roleBlueTeam.main_weapon_id = mainGun.weaponID;
        roleBlueTeam.second_weapon_id = secondaryGun.weaponID;
        roleBlueTeam.main_weapon_quality_level = mainGun.weaponQualityLv;
        roleBlueTeam.second_weapon_quality_level = secondaryGun.weaponQualityLv; 

        // Each side's gun power sums base firePower plus GetAttr(0, ...) taken at the weapon's max
        // advance rank and max star level.
        int ownGunFp = rrt_main.firePower +
            rrt_main.GetAttr(0, rrt_main.MaxAdvanceRank, rrt_main.MaxStarLv) +
            rrt_sec.firePower +
            rrt_sec.GetAttr(0, rrt_sec.MaxAdvanceRank, rrt_sec.MaxStarLv);
        int blueGunFp = mainGun.firePower +
            mainGun.GetAttr(0, mainGun.MaxAdvanceRank, mainGun.MaxStarLv) +
            secondaryGun.firePower +
            secondaryGun.GetAttr(0, secondaryGun.MaxAdvanceRank, secondaryGun.MaxStarLv);
        // Blue fighting is red fighting plus the gun power gap times the fighting score rate,
        // truncated to int. A stronger random gun set raises it and a weaker one lowers it.
        roleBlueTeam.fighting = roleRedTeam.fighting + 
            (int)((blueGunFp - ownGunFp) * G_CONST.ATTR_SCORE_RATE[(int)ENUM_ATTR_SCORE_RATE.ENUM_ASR_FIGHTING]);

        List<RTBattleRole> rtroles = new List<RTBattleRole> { roleRedTeam, roleBlueTeam };

        GameMode.CurGameMode = eGameMode.PVP1;
        RTData.createInstance(true);
        RTData.Instance.SetData(rtroles);

        UIPVP_Match.m_UIPVPMatch.OnMatchOver_PVP("Level_PVP_RT_1V1_1");
    }
}
