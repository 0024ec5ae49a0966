/*
 * Floating damage label: drifts upward with random jitter and is destroyed after 1.5 seconds.
 */
using UnityEngine;

public class DamageNumber : MonoBehaviour {

    void Start () {
        Destroy(gameObject, 1.5f);
    }

    void Update () {
        transform.position += new Vector3(Random.Range(-0.3f, 0.3f), 0.7f + Random.Range(-0.3f, 0.3f), 0) * Time.deltaTime;
    }
}
