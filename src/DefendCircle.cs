/*
 * A short-lived shield from ApplyCircleDefendSkill. It lasts about 0.58 seconds, and any virus of
 * another team entering its trigger gets an outward push, which is stored on the virus along with
 * the time of the hit.
 */
using System;
using UnityEngine;
using UnityEngine.Analytics;

public class DefendCircle : MonoBehaviour {
    public Team team;
    private float lifetime = 0.5833333f;
    public Sprite bossSprite;
    public DateTime startTime;
    public AnimationCurve powerOverTime;

    void Start () {
        Destroy(gameObject, lifetime);
        startTime = DateTime.Now;

        // Bacts on the BlackEnemy team get the boss sprite.
        if (team == Team.BlackEnemy) {
            GetComponent<SpriteRenderer>().sprite = bossSprite;
        }
    }


    void Update() {

    }

    void OnTriggerEnter2D(Collider2D col) {
        Debug.Log("Collision with defend circle happens!");
        var virus = col.gameObject.GetComponent<Virus>();
        if (virus && virus.team != team) {
            var timeFromCreation = (float)(DateTime.Now - startTime).TotalSeconds;
            Debug.Log(timeFromCreation);
            // Strength follows the curve over the circle's age, scaled from 0 to 1, times the
            // player's defendPower upgrade. For example, a curve value of 0.5 with power 1 gives
            // 15, which is then randomised to between 3 and 21.
            var powerK = 30 * GameManager.GM.playerStats.defendPower * powerOverTime.Evaluate(timeFromCreation / lifetime);
            var virusForceDirection = (virus.transform.position - gameObject.transform.position).normalized;

            virus.collisionWithDefenceCircle = DateTime.Now;
            virus.defenceCircleForce = virusForceDirection * powerK * UnityEngine.Random.Range(0.2f, 1.4f);
        }
    }
}
