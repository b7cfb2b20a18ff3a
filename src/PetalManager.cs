/*
 * Spawns clones of originPetal as children of this object, at most one per interval seconds and
 * only while fewer than petalNum children exist. The timer keeps counting at the cap, so a
 * replacement appears as soon as a petal destroys itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class PetalManager : MonoBehaviour
{
    public Image originPetal = null;

    public int petalNum = 10;

    public float interval = 1f;

    float lastDeltaTime = 0f;

    // Use this for initialization
    void Start ()
    {
	
	}
	
	// Update is called once per frame
	void Update ()
    {
        lastDeltaTime += Time.deltaTime;

        if(transform.childCount < petalNum && lastDeltaTime > interval)
        {
            GameObject petal = Instantiate(originPetal.gameObject);

            // Parented first because PetalController's Awake sets localPosition.
            petal.transform.SetParent(transform);

            petal.AddComponent<PetalController>();

            lastDeltaTime = 0f;
        }
	}
}
