using UnityEngine;

/// <summary>
/// Spreads its child pieces out from the centre in proportion to expansion: 1 is the layout they
/// start with, 0 draws them all to the centre.
/// </summary>
public class ExpandingReticle : MonoBehaviour
{
	public float expansion = 1f;

	Vector3[] restPositions;

	void Awake()
	{
		restPositions = new Vector3[transform.childCount];
		for (int i = 0; i < restPositions.Length; i++)
		{
			restPositions[i] = transform.GetChild(i).localPosition;
		}
	}

	void LateUpdate()
	{
		for (int i = 0; i < restPositions.Length; i++)
		{
			transform.GetChild(i).localPosition = restPositions[i] * expansion;
		}
	}
}
