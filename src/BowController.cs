/*
 * Spawns a copy of the template arrow, named "arrow" and parented one unit above the bow, for
 * every shotInterval seconds of accumulated time.
 */
using UnityEngine;

public class BowController : MonoBehaviour {

	public float shotInterval = 0f;

	public ArrowController arrowCont;


	private float deltaTime = 0f;


	void Start()
	{
		arrowCont.enabled = false;
	}

	void Update()
	{
		deltaTime += Time.deltaTime;

		// Catches up on long frames: with an interval of 0.5 and 1.2 seconds accumulated, two
		// arrows spawn and 0.2 carries over.
		while (deltaTime >= shotInterval) {

			GameObject arrowClone = Instantiate (arrowCont.gameObject);
			arrowClone.name = "arrow";
			arrowClone.transform.SetParent (transform);
			arrowClone.transform.localPosition = Vector3.up * 1f;
			arrowClone.transform.localEulerAngles = Vector3.zero;
			
			deltaTime -= shotInterval;
		}
	}
}
