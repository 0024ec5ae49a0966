/*
 * Drives one virus that chases a target Bact. FixedUpdate pushes it toward the target with pulsing
 * and random forces, blends its drag and applies a fading push from defence circles. A coroutine
 * plays a death animation after a random lifetime; a die-rock collision can replace it with a
 * quicker death unless the virus rolled immunity. Hitting its target destroys the virus and
 * damages that Bact.
 */
using System;
using System.Collections;
using UnityEngine;


public enum BactType
{
    Regular = 0,
    Doctor = 1,
}

/// <summary>
/// Indexes Virus.teamVirusColor and the sprite lists of Bact, so the values must stay 0 to 5.
/// </summary>
public enum Team
{
    Player = 0,
    Neutral = 1,
    PinkEnemy = 2,
    PurpleEnemy = 3,
    OrangeEnemy = 4,
    BlackEnemy = 5,
}

public class Virus : MonoBehaviour
{
    public Team team;
    public BactType parentType;

    public float acceleration;
    public DateTime collisionWithSlowTime;
    public DateTime collisionWithDefenceCircle;
    public Vector2 defenceCircleForce;
    public float animationTint = 1;

    private SpriteRenderer spriteRenderer;
    private Bact targetBact;
    private Rigidbody2D rb;
    private int startFrame;
    private DateTime startTime;
    private float defaultDrag = .97f;
    private float slowDrag = 10f;
    private bool onCollisionWithDieRockHappens = false;
    private IEnumerator dieCoroutine;


    private bool haveImmunityForDieCircle;

    private Color[] teamVirusColor = {
        new Color(124f/255, 236f/255, 215f/255),
        new Color(.9f, .9f, .9f),
        new Color(248f/255, 123f/255, 151f/255),
        new Color(204f/255, 133f/255, 221f/255),
        new Color(1,126f/255,76f/255),
        new Color(75f/255, 75f/255, 75f/255)
    };

    public void onCollisionWithDieRock()
    {
        if (haveImmunityForDieCircle)
        {
            return;
        }
        if (!onCollisionWithDieRockHappens)
        {
            onCollisionWithDieRockHappens = true;
            // Stops the pending natural death and starts a shorter one: a delay of 0 to 0.5 s,
            // then a 1-second death animation.
            StopCoroutine(dieCoroutine);
            Debug.Log("DIEEEE");
            StartCoroutine(StartAnimation(UnityEngine.Random.Range(0f,.5f),1));

        }


    }

    void Start()
    {
        spriteRenderer = gameObject.GetComponent<SpriteRenderer>();
        rb = GetComponent<Rigidbody2D>();
        defaultDrag = rb.drag;

        // Lifetime is 2.8 to 11 s; the 2-second death animation starts at lifetime − 2, so between
        // 0.8 and 9 s after Start.
        var lifeTime = UnityEngine.Random.Range(2.8f, 11f);
        Animator animator = gameObject.GetComponent<Animator>();

        animator.speed = UnityEngine.Random.Range(.8f, 1.5f);
        dieCoroutine = StartAnimation(lifeTime - 2, 2);
        StartCoroutine(dieCoroutine);
        startFrame = Time.frameCount;
        startTime = DateTime.Now;

        // NextBool(.5) is true half the time, so about half of all viruses ignore die rocks.
        haveImmunityForDieCircle = !Utilities.NextBool(.5f);
    }

    private IEnumerator StartAnimation(float afterSecond, float animationTime)
    {
        yield return new WaitForSeconds(afterSecond);
        var animator = gameObject.GetComponent<Animator>();

        animator.Play("VirusDeath");
        // A speed of 1/animationTime stretches playback, e.g. 2 s plays at half speed, and the
        // object is destroyed when that time ends.
        animator.speed = 1F / animationTime;
        Destroy(gameObject, animationTime);
    }


    // Update is called once per frame
    void Update()
    {
        
    }

    private void FixedUpdate()
    {
        if (CurrentLevelManagerScript.isPause)
        {
            return;
        }

        if (targetBact == null)
        {
            return;
        }

        spriteRenderer.color = teamVirusColor[(int)team] * (animationTint) * (onCollisionWithDieRockHappens ? .5f : 1f) ;

        var passedTime = (float)(DateTime.Now - startTime).TotalSeconds;
        // Cosine ranges from −1 to 1, so the factor swings between −0.48 and 2.72 and briefly
        // pushes away from the target when negative.
        float randomAcceleration = (Mathf.Cos(passedTime * 6) + .7f) * 1.6f;

        var direction = (targetBact.transform.position - transform.position).normalized;
        rb.AddForce((Vector2)direction * acceleration * rb.mass * randomAcceleration);
        rb.AddForce(Utilities.RandomVector2(2f * rb.mass*randomAcceleration));

        bool inSlowTime = (DateTime.Now - collisionWithSlowTime).TotalSeconds < .3f;
        // Moves drag 6% per physics step toward slowDrag (10) within 0.3 s of
        // collisionWithSlowTime, otherwise back toward the body's original drag.
        rb.drag = rb.drag * .94f + (inSlowTime ? slowDrag : defaultDrag) * .06f;
        float timeFromCollisionWithDefenceCircle = (float)(DateTime.Now - collisionWithDefenceCircle).TotalSeconds;
        if (timeFromCollisionWithDefenceCircle < .7f)
        {
           // The push fades linearly to zero over 0.7 s after collisionWithDefenceCircle.
           rb.AddForce(defenceCircleForce * (.7f - timeFromCollisionWithDefenceCircle));
        }
    }

    public void AddTarget(Bact bact)
    {
        this.targetBact = bact;
    }

    void OnCollisionEnter2D(Collision2D coll)
    {
        if (CurrentLevelManagerScript.alreadyWinOrLoose)
        {
            return;
        }
        Bact bact = coll.transform.GetComponent<Bact>();
        if (bact && bact == this.targetBact)
        {
            Transform shield = bact.transform.Find("Shield");
            if (shield && coll.collider == bact.transform.Find("Shield").GetComponent<PolygonCollider2D>())
            {
                return;
            }
            // Destroy takes effect at the end of the frame, so ApplyDamage still receives a live
            // Virus.
            Destroy(gameObject);
            bact.ApplyDamage(this);
        }

    }
}
