using UnityEngine;

/// <summary>
/// Each Play shows a copy of this effect at a place and size; the copy fades and goes after
/// lifeTime seconds. The template itself never plays.
/// </summary>
public class FadeParticle : MonoBehaviour {

	public float lifeTime = 1f;

	float lifeDeltaTime = 0f;

	//再生中のコピーか
	bool playFlg = false;

	public void Play(Vector3 setPos, float setScale) {
		GameObject effectGO = Instantiate(gameObject);
		effectGO.transform.position = setPos;
		effectGO.transform.localScale = Vector3.one*setScale;
		effectGO.GetComponent<FadeParticle>().playFlg = true;
		effectGO.GetComponent<ParticleSystem>().Play();
	}

	void Update() {
		if(!playFlg) {
			return;
		}
		lifeDeltaTime += Time.deltaTime;
		if(lifeDeltaTime >= lifeTime) {
			Destroy(gameObject);
		}
	}
}
