/*
 * A 2D trigger that tells any Virus entering it to handle a death-rock collision; other colliders
 * are ignored.
 */
using UnityEngine;

public class RockDie : MonoBehaviour {

    void Start () {
		
	}

	void Update () {
		
	}

    
    void OnTriggerEnter2D(Collider2D col)
    {
        Debug.Log("Collision with defend circle happens!");
        Virus virus = col.gameObject.GetComponent<Virus>();
        if (virus) {
            virus.onCollisionWithDieRock ();
        }
    }
}
