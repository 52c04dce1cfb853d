/*
 * On each enable, copies the position and rotation of one randomly chosen transform from the list;
 * an empty list leaves the object in place.
 */
using UnityEngine;
using System.Collections.Generic;

public class RandomBorn : MonoBehaviour {

	public List<Transform> randomPos;
	
	void OnEnable () {
		int size = randomPos.Count;
		int posGot = size;
		if( posGot > 0){
			// The integer Range excludes its upper bound, so the index runs from 0 to Count-1.
			posGot = Random.Range(0,posGot);
			gameObject.transform.position = randomPos[posGot].transform.position;
			gameObject.transform.rotation = randomPos[posGot].transform.rotation;
		}
	}
}
