using UnityEngine;

/// <summary>
/// Casts from this object along its forward for a set distance.
/// </summary>
public class RayJudge : MonoBehaviour {

	public float distance = 1f;

	public bool CheckRay(out RaycastHit hitInfo) {
		return Physics.Raycast(new Ray(transform.position, transform.forward), out hitInfo, distance);
	}
}
