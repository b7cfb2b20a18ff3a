/*
 * Accumulates scaled frame time, so the counter halts while timeScale is zero.
 */
using UnityEngine;

public class TimeCounter : MonoBehaviour {

	public float deltaTime = 0f;



	void Update()
	{
		deltaTime += Time.deltaTime;
	}

}
