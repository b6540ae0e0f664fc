using UnityEngine;

/// <summary>
/// On the main camera: jolts its local position at random for a while, then puts it back.
/// </summary>
public class Shake : MonoBehaviour
{
	float timeLeft;
	float magnitude;
	Vector3 restPosition;

	/// <summary>
	/// amount is both the duration in seconds and the size of the jolts.
	/// </summary>
	public void DoEffect(float amount)
	{
		OnShake(amount, amount);
	}

	/// <summary>
	/// A shake that arrives during another one extends it and keeps the larger magnitude.
	/// </summary>
	public void OnShake(float duration, float magnitude)
	{
		if (timeLeft <= 0)
		{
			restPosition = transform.localPosition;
			this.magnitude = 0;
		}
		timeLeft = Mathf.Max(timeLeft, duration);
		this.magnitude = Mathf.Max(this.magnitude, magnitude);
	}

	void LateUpdate()
	{
		if (timeLeft <= 0)
		{
			return;
		}
		timeLeft -= Time.deltaTime;
		if (timeLeft > 0)
		{
			transform.localPosition = restPosition + Random.insideUnitSphere * magnitude;
		}
		else
		{
			transform.localPosition = restPosition;
		}
	}
}
