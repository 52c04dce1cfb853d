/*
 * Turns a comma-separated line of integers into a mission: the first field is the condition type
 * and the rest form a parameter array. The name property picks a localized text key by condition
 * type. The kill properties read fixed slots, either from the start of the array or counted back
 * from its end.
 */
using System;
using UnityEngine;

public class MissionInfo 
{
    public int missionId;

    public int cond_type;
    public int[] star_cond_params;
	
	
	public string name
	{
		get{
			if(cond_type == 1)
			{
				// The first parameter is passed into the translated format string, for example the
				// HP or time limit.
				return string.Format(LanguageParser.TranslateLanguageID("HP_ABOVE"), star_cond_params[0]);
			}
			else if(cond_type == 2)
			{
				return string.Format(LanguageParser.TranslateLanguageID("TIME_SPENT"), star_cond_params[0]);
			}
			else if(cond_type == 3)
			{
                return LanguageParser.TranslateLanguageID("KILL_ENEMY");
			}
            else if (cond_type == 4)
            {
                // The key is built from the first three parameters, so params 2,5,3,... give
                // "KILL_2_5_3".
                string HitName = "KILL_" + star_cond_params[0] + "_" + star_cond_params[1] + "_" + star_cond_params[2];
                return LanguageParser.TranslateLanguageID(HitName);
            }
			
			return String.Empty;
		}
	}

    public int killWay
    {
        get { return star_cond_params[0]; }
    }

    public int killPart
    {
        get { return star_cond_params[1]; }
    }

    public int enemyType
    {
        // These three getters count from the end of the array, so the last three entries are
        // always enemy type, required count and main flag, whatever the array's length. For params
        // {2,5,3,4,1}: enemyType 3, numNeedToDo 4, isMainMission true.
        get { return star_cond_params[star_cond_params.Length - 3]; }
    }

    public int numNeedToDo
    {
        get { return star_cond_params[star_cond_params.Length - 2]; }
    }

    public bool isMainMission
    {
        get { return star_cond_params[star_cond_params.Length - 1] == 1; }
    }

    public static MissionInfo ParseFromString(string s)
    {
        MissionInfo ret = new MissionInfo();
        // "4,2,5,3,4,1" gives cond_type 4 and params {2,5,3,4,1}; a line with no comma gives an
        // empty array, and int.Parse throws on any non-integer field.
        string[] parts = s.Split(',');
        ret.cond_type = int.Parse(parts[0]);
        ret.star_cond_params = new int[parts.Length - 1];
        for (int i = 1; i < parts.Length; i++ )
            ret.star_cond_params[i - 1] = int.Parse(parts[i]);

        return ret;
    }
}
