// Stand-in for Standard Assets' MouseLook: turns its transform with the "Mouse X"/"Mouse Y" axes while enabled.
using UnityEngine;

public class MouseLook : MonoBehaviour
{
	/// <summary>
	/// Unlike Standard Assets' MouseLook, which also offers MouseY, this stub's enum has only
	/// MouseXAndY and MouseX.
	/// </summary>
	public enum RotationAxes
	{
		MouseXAndY,
		MouseX
	}

	public RotationAxes axes = RotationAxes.MouseXAndY;
	public float sensitivityX = 15f;
	public float sensitivityY = 15f;
	public float minimumY = -60f;
	public float maximumY = 60f;

	float rotationY = 0f;

	void Update()
	{
		if (axes == RotationAxes.MouseXAndY)
		{
			float rotationX = transform.localEulerAngles.y + Input.GetAxis("Mouse X") * sensitivityX;
			rotationY = Mathf.Clamp(rotationY + Input.GetAxis("Mouse Y") * sensitivityY, minimumY, maximumY);
			transform.localEulerAngles = new Vector3(-rotationY, rotationX, 0f);
		}
		else if (axes == RotationAxes.MouseX)
		{
			transform.Rotate(0f, Input.GetAxis("Mouse X") * sensitivityX, 0f);
		}
		else
		{
			rotationY = Mathf.Clamp(rotationY + Input.GetAxis("Mouse Y") * sensitivityY, minimumY, maximumY);
			transform.localEulerAngles = new Vector3(-rotationY, transform.localEulerAngles.y, 0f);
		}
	}

	void Start()
	{
		if (rigidbody != null)
		{
			rigidbody.freezeRotation = true;
		}
	}
}
