/*
 * Holds inspector-set size and floor and wall object references; nothing in the class reads them.
 */
using UnityEngine;

public class InstantStageMaker : MonoBehaviour {

	[SerializeField]private Position size = new Position();
	[SerializeField]private GameObject floorGO = null;
	[SerializeField]private GameObject wallNorthGO = null;
	[SerializeField]private GameObject wallEastGO = null;
	[SerializeField]private GameObject wallSouthGO = null;
	[SerializeField]private GameObject wallWestGO = null;

}
