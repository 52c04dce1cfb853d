// Stand-in for the China Mobile billing SDK's Unity wrapper: no phone bill can be charged here.
using UnityEngine;

public class CmBillingAndroid
{
    public static readonly CmBillingAndroid Instance = new CmBillingAndroid();

    /// <summary>Set only by tests: pay calls then answer paid instead of failed.</summary>
    public static bool answerPaid;

    public void InitializeApp()
    {
    }

    /// <summary>
    /// Answers at once through SendMessage(callbackMethod, "billingIndex|code") on the named object:
    /// code 1 paid, 2 failed (the answer here unless a test set answerPaid), 3 cancelled.
    /// </summary>
    public void DoBilling(bool useSms, bool isRepeated, string billingIndex, string cpParam, string gameObjectName, string callbackMethod)
    {
        GameObject.Find(gameObjectName).SendMessage(callbackMethod, billingIndex + "|" + (answerPaid ? "1" : "2"));
    }
}
