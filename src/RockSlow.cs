/*
 * A 2D trigger that stamps the current local time on any Virus entering it as
 * collisionWithSlowTime; other colliders are ignored.
 */
using UnityEngine;

public class RockSlow : MonoBehaviour {

    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    
    void OnTriggerEnter2D(Collider2D col)
    {
        Debug.Log("Collision with defend circle happens!");
        Virus virus = col.gameObject.GetComponent<Virus>();
        if (virus) {
            virus.collisionWithSlowTime = System.DateTime.Now;
        }
    }
}
