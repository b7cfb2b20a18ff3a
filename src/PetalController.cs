/*
 * Animates one falling petal. It spawns at a random horizontal spot and fades in to full white.
 * Each frame it swings its z angle and sinks both along its own tilt and straight down. Once it is
 * below 90% of the parent's height, it fades out and destroys itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class PetalController : MonoBehaviour
{
    Image image = null;

    bool startFlg = false;

    readonly static float minAngle = 60f;
    readonly static float maxAngle = 120f;

    void Awake()
    {
        // Random x across the screen width, centred on zero: a width of 800 gives -400 to 400.
        // Scale lands between 0.5 and 1.
        transform.localPosition = new Vector3((Random.value * Screen.width ) - (Screen.width / 2f), 0, 0);
        transform.localScale = Vector3.one * (Random.value * 0.5f + 0.5f);
        // Random.Range(0, 2) returns 0 or 1, so the start angle is 179 or 181 degrees.
        transform.rotation = Quaternion.Euler(0, 0, 179f + (Random.Range(0, 2) * 2));

        image = GetComponent<Image>();

        image.color = Color.clear;
    }
	
	// Update is called once per frame
	void Update ()
    {
	    if(!startFlg)
        {
            if(image.color.a < 1f)
            {
                // Alpha climbs 0.02 per frame, about 50 frames from clear to opaque.
                image.color = Converter.SetAlpha(Color.white, image.color.a + 0.02f);

                if(image.color.a >= 1f)
                {
                    startFlg = true;
                }
            }
        }

        if(startFlg)
        {
            if (transform.localPosition.y < ((RectTransform)transform.parent).rect.height * -0.9f)
            {
                // Fade-out runs only after fade-in has finished and the petal is low enough.
                image.color = Converter.SetAlpha(Color.white, image.color.a - 0.02f);

                if (image.color.a <= 0f)
                {
                    Destroy(gameObject);
                }
            }
        }

        float angle = transform.eulerAngles.z;

        // Maps eulerAngles' 0 to 360 into -180 to 180, so 300 becomes -60.
        if (angle > 180f) angle -= 360f;

        transform.Rotate(0, 0, Converter.NormalizeFloat(angle));

        //角度の上限、下限を超えないように処理する
        if(Mathf.Abs(angle) > maxAngle)
        {
            //反対方向を向かせる
            transform.rotation = Quaternion.Euler(0, 0, -minAngle + (Random.Range(0, 2) * minAngle * 2));
        }

        // Drift peaks at 30 when the angle is plus or minus 90 and falls to 0 at 60 or 120.
        float drift = 30f - Mathf.Abs(Mathf.Abs(angle) - 90f); //30

        transform.Translate(0, -drift * 0.1f, 0);
        transform.position += Vector3.down;
	}
}
