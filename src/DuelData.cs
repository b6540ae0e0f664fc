/*
 * Saves and loads duel scores as JSON in PlayerPrefs, under one shared key.
 */
using System.Collections.Generic;
using UnityEngine;
using LitJson;

public class DuelData
{
    public Dictionary<string, int> score;

    static public DuelData Load()
    {
        DuelData duelData = null;
        string jsonString = PlayerPrefs.GetString("duel_score");
        // Returns null when nothing has been saved yet, so callers must handle a missing score
        // table.
        if (!string.IsNullOrEmpty(jsonString))
        {
            duelData = JsonMapper.ToObject<DuelData>(jsonString);
        }
        return duelData;
    }

    public void Save()
    {
        // Serializes the score dictionary that Load reads back.
        string json = JsonMapper.ToJson(this);
        PlayerPrefs.SetString("duel_score", json);
    }
}
