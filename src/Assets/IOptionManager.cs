/*
 * A MonoBehaviour with empty Start and Update; it holds no state.
 */
using UnityEngine;
using System.Xml.Serialization;

public class IOptionManager : MonoBehaviour {
	
	void Start () {
	}
	
	void Update () {
	}
}
