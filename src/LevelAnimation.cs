/*
 * Randomizes each object's animation speed (0.1 to 0.25) and enables its Animator after a random 0
 * to 4 second delay, so copies play out of step.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LevelAnimation : MonoBehaviour {

	// Use this for initialization
	void Start () {
		Animator animator = gameObject.GetComponent<Animator>();
		animator.speed = Random.Range(0.1f, 0.25f);
        StartCoroutine(StartAnimation());
	}

	IEnumerator StartAnimation() {
		yield return new WaitForSeconds(Random.Range(0.0f, 4.0f));
		//play animation
		gameObject.GetComponent<Animator> ().enabled = true;
	}
}
