/*
 * Holds an aircraft item's slot, class restriction, cost and stats, and loads item prefabs by name
 * from the Resources "Weapons" folder.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class AircraftItem : MonoBehaviour
{
    public AircraftSlot slot;
    public AircraftClass classRestriction;
    public int cost = 100;
    public int payload;
    public int avionics;

    public string GetStats()
    {
        return string.Format("Payload: {0}\nAvionics: {1}", payload, avionics);
    }

    public static GameObject GetItemPrefab(string itemName)
    {
        // Null or empty names give null, and GetItemPrefabs keeps those nulls in place, so output
        // indices match input names.
        if(string.IsNullOrEmpty(itemName))
        {
            return null;
        }

        return Resources.Load("Weapons/" + itemName) as GameObject;
    }

    public static List<GameObject> GetItemPrefabs(List<string> itemNameList)
    {
        var results = new List<GameObject>();

        foreach(var itemName in itemNameList)
        {
            results.Add(GetItemPrefab(itemName));
        }

        return results;
    }
}
