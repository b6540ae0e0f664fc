/*
 * Carries a single public cash amount and has no behaviour of its own.
 */
using UnityEngine;

public class KillReward : MonoBehaviour {
	public int cash;
}
