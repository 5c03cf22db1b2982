/*
 * A component that Unity can attach to a scene object.
 */
using UnityEngine;

public class GlobalStats : MonoBehaviour {

	void Start () {
	
	}
	
	void Update () {
	
	}
}
