/*
 * Defines the serializable data for behavior triggers, either a single target or a list of
 * weighted targets, and the helpers that pick an index from such a list at random. Each pick sorts
 * the weights in ascending order, turns them into cumulative bounds and finds the band holding a
 * roll from 0 to 100.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[Serializable]
public struct ProbabilityNode
{

    public int elementIndex;
    public int probability;
    /// <summary>
    /// Orders nodes by probability only, returning -1, 0 or 1; BubbleSort swaps only on 1.
    /// </summary>
    public int Compare(ref ProbabilityNode other)
    {
        if (this.probability < other.probability)
            return -1;
        else if (this.probability == other.probability)
            return 0;
        else
            return 1;
    }
}


[Serializable]
public class AIBehaviorTrigger
{
    public bool useProbability;
    public BehaviorTriggerType triggerType;
    public AIBehavior targetBehavior;
    public List<AIProbableBehavior> probableBehaviors;
}

[Serializable]
public class AIBehaviorTriggerSmart
{
    public bool useProbability;
    public BehaviorTriggerType triggerType;
    public AIBehaviorSmart targetBehavior;
    public List<AIProbableBehaviorSmart> probableBehaviors;

    public AIBehaviorTriggerSmart( bool useProbability_, BehaviorTriggerType triggerType_)
    {
        this.triggerType = triggerType_;
        this.useProbability = useProbability_;
        // targetBehavior is left null; entries for weighted picks are added through
        // AddProbleBehavior.
        this.probableBehaviors = new List<AIProbableBehaviorSmart>();
    }

    public void AddProbleBehavior(int probablity_, AIBehaviorSmart targetBehavior_)
    {
        AIProbableBehaviorSmart p = new AIProbableBehaviorSmart();
        p.probability = probablity_;
        p.targetBehavior = targetBehavior_;
        probableBehaviors.Add(p);
    }
}

[Serializable]
public class AIProbableBehavior
{
    public int probability;
    public AIBehavior targetBehavior;
}

[Serializable]
public class AIProbableBehaviorSmart
{
    public int probability;
    public AIBehaviorSmart targetBehavior;
}

public class AITools
{
    /// <summary>
    /// Sorts ascending in place; swapping only on strictly greater keeps equal weights in their
    /// original order.
    /// </summary>
    public static void BubbleSort(ref ProbabilityNode[] theArray)
    {
            // Should be -1 as it is a 0 based array
            for (int i = 0; i < theArray.Length - 1; i++)
            {
                
                for (int j = 0; j < theArray.Length - i - 1; j++)
                {
                    if (theArray[j].Compare(ref theArray[j+1]) == 1)
                    {
                        ProbabilityNode temp = theArray[j];
                        theArray[j] = theArray[j + 1];
                        theArray[j+1] = temp;
                    }
                }

            }
    }

    public static int PickUpElementByProbability(ref List<AIProbableBehavior> sourceArray)
    {
        // Slot 0 is a zero-weight sentinel that stays first after sorting for non-negative weights
        // and gives the first band its lower bound of 0.
        ProbabilityNode[] pro = new ProbabilityNode[sourceArray.Count + 1];
        pro[0].elementIndex= 0;
        pro[0].probability = 0;
        for (int i=1; i < sourceArray.Count+1; ++i)
        {
            pro[i].elementIndex=i-1;
            pro[i].probability = sourceArray[i-1].probability;
        }

        BubbleSort(ref pro);
        for (int i = 1; i < sourceArray.Count + 1; ++i)
        {
            // Weights 50, 30, 20 sort to 0, 20, 30, 50 and become bounds 0, 20, 50, 100.
            pro[i].probability += pro[i-1].probability;
        }

        // The upper limit of the integer Range is exclusive, so the roll is 0 to 100.
        int random = UnityEngine.Random.Range(0,101);
        int ret = 0;
        for (int i=0;i<pro.Length-1;++i)
        {
            // A roll of 35 falls in 20..50 and returns 1, the index of the weight-30 entry; a roll
            // at or above the total, such as 100 here, matches no band and returns 0, the first
            // entry; zero weights give empty bands.
            if (random >= pro[i].probability && random < pro[i + 1].probability)
            {
                ret = pro[i+1].elementIndex;
                break;
            }
        }

        return ret;
    }

    
    public static int PickUpElementByProbabilitySmart(ref List<AIProbableBehaviorSmart> sourceArray)
    {
        // Same algorithm as PickUpElementByProbability over AIProbableBehaviorSmart weights.
        ProbabilityNode[] pro = new ProbabilityNode[sourceArray.Count + 1];
        pro[0].elementIndex = 0;
        pro[0].probability = 0;
        for (int i = 1; i < sourceArray.Count + 1; ++i)
        {
            pro[i].elementIndex = i - 1;
            pro[i].probability = sourceArray[i - 1].probability;
        }

        BubbleSort(ref pro);
        for (int i = 1; i < sourceArray.Count + 1; ++i)
        {
            pro[i].probability += pro[i - 1].probability;
        }

        int random = UnityEngine.Random.Range(0, 101);
        int ret = 0;
        for (int i = 0; i < pro.Length - 1; ++i)
        {
            if (random >= pro[i].probability && random < pro[i + 1].probability)
            {
                ret = pro[i + 1].elementIndex;
                break;
            }
        }

        return ret;
    }
    
}
