/*
 * Moves an arrow 0.33 units per frame along its local z. It is destroyed with a particle effect
 * when its ray hits anything but an arrow or the player, or when it touches the player, who is
 * damaged.
 */
using UnityEngine;

public class ArrowController : MonoBehaviour {

	public RayJudge rayJudge;

	public FadeParticle fadeParticle;



	void Awake()
	{
		// Re-enables clones, because BowController disables the template it copies.
		enabled = true;
	}

	void Update()
	{
		//前進
		transform.Translate(0f, 0f, 0.33f);

		RaycastHit hitInfo;
		if (rayJudge.CheckRay (out hitInfo) && hitInfo.transform.gameObject.name != "arrow" && hitInfo.transform.gameObject.name != "Player") {
			fadeParticle.Play (hitInfo.point, 1f);
			Destroy (gameObject);
		}

	}

	void OnTriggerEnter(Collider other)
	{
		if (other.gameObject.name == "Player") {
			fadeParticle.Play (transform.position, 2f);
			other.gameObject.GetComponent<PlayerController> ().Damage ();

			Destroy (gameObject);
		}
	}
}
