/*
 * Plain data: a full name, short name and description text.
 */
using UnityEngine;

public class Description : MonoBehaviour {
	public string fullName = string.Empty;
	public string shortName = "MiG-92";
	public string description = string.Empty;
}
