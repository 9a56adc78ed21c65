// Stand-in for the Kongregate game portal's statistics API: SubmitStat keeps each submission in
// Submitted (in order) and logs it; nothing is sent anywhere.
using System.Collections.Generic;
using UnityEngine;

public static class Kongregate
{
    public static readonly List<KeyValuePair<string, int>> Submitted = new List<KeyValuePair<string, int>>();

    public static void SubmitStat(string name, int value)
    {
        Submitted.Add(new KeyValuePair<string, int>(name, value));
        Debug.Log("Kongregate stat " + name + " = " + value);
    }
}
