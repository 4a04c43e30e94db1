/*
 * Serializable seed data and a config asset; the constructor fills all seven player card slots
 * with empty strings and sets max to 100.
 */
using UnityEngine;

[System.Serializable]
public class BQTanSeed {
    public int smallgroup_id;
    public int max;
    public string[] playerCards = new string[7];

    public BQTanSeed()
    {
        smallgroup_id = 0;
        max = 100;
        for (int i = 0; i < playerCards.Length; i ++)
        {
            playerCards[i] = string.Empty;
        }
    }
}

public class BQConfig : ScriptableObject {
    public bool autoBuyIn = true;
    public string clientVersion = "1.0.0";
}
