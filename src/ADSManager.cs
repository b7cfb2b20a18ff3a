/*
 * A single method passes straight to Advertisement.Show, with no options.
 */
using UnityEngine;
using UnityEngine.Advertisements;

//広告表示
public class ADSManager : MonoBehaviour {

	//インタースティシャル広告を表示
	public void Show() {
		Advertisement.Show();
	}
}
