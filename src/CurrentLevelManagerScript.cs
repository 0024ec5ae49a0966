/*
 * Runs one level scene. Start resets the shared static flags, sets the popups, caches every
 * Bact-tagged object and records the level start. Each Update refreshes the guide text and then
 * stops while paused or while the pre-level popup is open. Otherwise it advances the timer, checks
 * for win or loss, runs the enemy AI, syncs the selection flags, handles the pointer and resizes
 * the background. Fire launches half of a shooter's count as Virus objects and sets levelStarted,
 * so the first shot starts the clock, the regeneration in Bact and the AI.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Analytics;


public class CurrentLevelManagerScript : MonoBehaviour {

    /// <summary>
    /// A set, so the bact under a held pointer can be added every frame without duplicates.
    /// </summary>
    public HashSet<Bact> selectedBacts = new HashSet<Bact>();
    /// <summary>
    /// Filled once in Start, so bacts spawned later are not seen by the AI, the win checks or the
    /// arrows.
    /// </summary>
    public Bact[] bacts;

    /// <summary>
    /// A static counter that persists across levels. A win takes 1 off it and a loss takes 3. When
    /// it reaches 0 or less, CheckAds tries an interstitial.
    /// </summary>
    public static int BeforeAdsCount = 5;
    public float passLevelTime = 0;

    /// <summary>
    /// Set inside the finish coroutine before its first wait, which stops the per-frame
    /// CheckFinished from starting it again.
    /// </summary>
    public static bool alreadyWinOrLoose = false;

    private Bact longTouchBact;
    private DateTime longTouchTime;
    private Boolean longTouchNeedRelease = false;

    public Text guideText;

    /// <summary>
    /// Static so Bact can read it. It is cleared in Start and set by the first Fire.
    /// </summary>
    public static bool levelStarted = false;

    public AnimationCurve AIShootProbability;

    public static bool isPause = false;

    public Transform resizableArea;

    /// <summary>
    /// These multipliers apply only to player bullets in Fire. Start resets them, along with the AI
    /// handicap, to their neutral values.
    /// </summary>
    public static float effectSpeed = 1;
    public static float effectMass = 1;

    public AudioSource SelectSource;
    public AudioSource WinSource;

    public Transform virus;

    // Header levels
    public Transform WinLevel;
    public Transform PreLevel;
    public Transform LoseLevel;

    public GameObject LosePopup;
    public GameObject PreLevelPopup;
    public GameObject WinPopup;

    public GameObject VialText;

    public static float effectHandicapSecond = 0;
    private void StartingLevel ()
    {
        levelStarted = true;
    }

    /// <summary>
    /// Stretches the sprite to fill the camera view. For example, orthographicSize 5 on a 1920×1080
    /// screen gives a world area of 17.78×10, so a 1×1 sprite is scaled to (17.78, 10, 1).
    /// </summary>
    private void Resize() {
        SpriteRenderer spriteRenderer = resizableArea.gameObject.GetComponent<SpriteRenderer>();
        if (spriteRenderer == null) {
            return;
        }

        var height = Camera.main.orthographicSize * 2;
        var width = height / Screen.height * Screen.width;

        resizableArea.localScale = new Vector3(width / spriteRenderer.sprite.bounds.size.x, height / spriteRenderer.sprite.bounds.size.y, 1);
    }

    // Use this for initialization
    void Start()
    {
        // Expects the main camera to carry at least three AudioSources, taking the second and
        // third.
        SelectSource = Camera.main.GetComponents<AudioSource>()[1];
        WinSource = Camera.main.GetComponents<AudioSource>()[2];
        LosePopup.SetActive(false);
        WinPopup.SetActive(false);

        PreLevelPopup.SetActive(true);
        alreadyWinOrLoose = false;

        WinLevel.GetComponent<Text>().text = I18n.GetText("level") + " " + GameManager.GM.currentLevel;
        LoseLevel.GetComponent<Text>().text = I18n.GetText("level") + " " + GameManager.GM.currentLevel;
        PreLevel.GetComponent<Text>().text = I18n.GetText("level") + " " + GameManager.GM.currentLevel;

        levelStarted = false;
        bacts = GameObject.FindGameObjectsWithTag("Bact").Select(bact => {
            return bact.GetComponent<Bact>();
        }).ToArray();

        if (GameObject.FindGameObjectsWithTag("GuideText")[0]) {
            guideText = GameObject.FindGameObjectsWithTag("GuideText")[0].GetComponentInChildren<Text>();
        }

        isPause = false;
        effectSpeed = 1;
        effectMass = 1;
        effectHandicapSecond = 0;

        GameManager.GM.canvasForEffect = this.transform.Find("canvasForEffect");

        AnalyticsEvent.LevelStart("level" + GameManager.GM.currentLevel);

        GameManager.GM.playerStats.levelStartPlayingCount++;
        GameManager.GM.SaveGame();

        var analyticsData = new Dictionary<string, object>();
        analyticsData.Add("levelStartPlayingCount", GameManager.GM.playerStats.levelStartPlayingCount);
        Analytics.CustomEvent("levelStartPlayingCount", analyticsData);


    }

    public void PreLevelPopupIsClose()
    {
        PreLevelPopup.SetActive(false);
    }


    /// <summary>
    /// Only bacts of teams other than Player and Neutral act. They stay idle until passLevelTime
    /// exceeds effectHandicapSecond.
    /// </summary>
    private void AI ()
    {
        if (!levelStarted)
        {
            return;
        }

        if (passLevelTime <= effectHandicapSecond) {
            return;
        }

        foreach (var bact in bacts)
        {
            if (bact.team != Team.Player && bact.team != Team.Neutral)
            {
                double deltaT = 1.0 / 60;
                // The curve gives a per-second firing probability p from the fill ratio, and this
                // converts it to a per-frame chance at 60 frames per second. For example, p = 0.5
                // gives about 0.0115 per frame, and 60 frames compound back to 0.5.
                var chance = 1f - (float)Math.Pow(1 - AIShootProbability.Evaluate(bact.virusCount / bact.maxVirusCount), deltaT);

                if (Utilities.NextBool(chance))
                {
                    var availableTargets = bacts.Where(targetBact => {
                        if (targetBact == bact) {
                            return false;
                        }

                        // Doctors only reinforce their own non-doctor bacts. The others target any
                        // bact of another team, neutral included.
                        if (bact.bactType == BactType.Doctor) {
                            return targetBact.team == bact.team && targetBact.bactType != BactType.Doctor;
                        }
                        else {
                            return targetBact.team != bact.team;
                        }
                    }).ToList();

                    var targetBactWeighted = availableTargets.Select(target =>
                    {
                        // Nearer and weaker targets weigh more, and the 0.1 avoids a zero
                        // distance. For example, a target at distance 1.9 with 10 viruses gets
                        // 0.05, while one at distance 3.9 with 20 viruses gets 0.0125.
                        var distance = Vector3.Distance(target.transform.position, bact.transform.position) + 0.1f;
                        return new Weighted<Bact>()
                        {
                            element = target,
                            weight = 1 / distance / target.virusCount
                        };
                    }).ToList();

                    // If no target qualifies the list is empty, Choose returns null and nothing is fired.
                    Bact targetBact = Utilities.Choose(targetBactWeighted);

                    if (targetBact != null) Fire(bact, targetBact);
                }

                // From level 4 on, each enemy bact has a 0.15% chance per frame to shield itself,
                // which is about 8.6% per second at 60 frames per second.
                if (Utilities.NextBool(0.0015f) && GameManager.GM.currentLevel > 3) {
                    bact.ApplyCircleDefendSkill();
                }
            }
        }
    }

    private void CheckFinished()
    {
        if (alreadyWinOrLoose) {
            return;
        }

        StartCoroutine(_CheckFinished());
    }

    /// <summary>
    /// This is a win when no bact belongs to an enemy team, and a loss when none belongs to the
    /// player. If every bact is neutral, the win branch runs first and sets isPause, so the lose
    /// popup is skipped.
    /// </summary>
    IEnumerator _CheckFinished () {
        // Win
        if (bacts.All(bact => bact.team == Team.Player || bact.team == Team.Neutral))
        {
            alreadyWinOrLoose = true;

            // The win time is multiplied by 1000 because the LevelSetting star thresholds are in
            // milliseconds.
            yield return new WaitForSeconds(1f);
                BeforeAdsCount--;
                CheckAds();

                WinPopup.SetActive(true);
                WinScreenAnimation.StartAnimation(passLevelTime * 1000);

                isPause = true;
            GameManager.GM.playerStats.vialCount += 100;
            GameManager.GM.PassLevel(passLevelTime * 1000);
            Debug.Log("WIN, SHOULD ADD 100 VIALS!!!");

            Utilities.AnalyticsLevelFinished(true);

            if (GameManager.GM.playerStats.stateSounds) {
                WinSource.Play();
            }
        }

        // Lose
        if (bacts.All(bact => bact.team != Team.Player))
        {
            // The failure is reported at once, but the popup waits one second and is shown only if
            // nothing has paused the game meanwhile.
            alreadyWinOrLoose = true;
Dictionary<string, object> customParams = new Dictionary<string, object>();
customParams.Add("seconds_played", passLevelTime);
AnalyticsEvent.LevelFail("level" + GameManager.GM.currentLevel, customParams); 
            Utilities.AnalyticsLevelFinished(false);
            
            yield return new WaitForSeconds(1f);
            if (!isPause) {
                isPause = true;
                BeforeAdsCount -= 3;
                CheckAds();
                LosePopup.SetActive(true);
            }
        }
    }

    /// <summary>
    /// The counter resets only when an ad is actually shown. Otherwise it stays at 0 or below, and
    /// the next finish tries again.
    /// </summary>
    private void CheckAds () {
        Debug.Log("BeforeAdsCount = " + BeforeAdsCount);
        if (BeforeAdsCount <= 0 && GoogleAdmob.AdmobInstance.ShowInterstitial()) {
            BeforeAdsCount = GameManager.GM.showAdsAfter;
        }
    }
    
    /// <summary>
    /// This runs every frame, even while paused. The text for each level depends on how many bacts
    /// are selected, and a later assignment overrides an earlier one. On level 5, selecting two or
    /// more therefore shows the third hint. The panel hides once the level starts, and it is always
    /// hidden on levels above 5 except level 10.
    /// </summary>
    void UpdateGuideText() {
        if (guideText) {
            if (GameManager.GM.currentLevel == 1) {
                guideText.text = I18n.GetText("lvl1Guide0");
                if (selectedBacts.Count == 1) {
                    guideText.text = I18n.GetText("lvl1Guide1");
                }
                else if (selectedBacts.Count == 2) {
                    guideText.text = I18n.GetText("lvl1Guide2");
                }
            }

            if (GameManager.GM.currentLevel == 2) {
                guideText.text = I18n.GetText("lvl2Guide0");
                if (selectedBacts.Count == 1) {
                    guideText.text = I18n.GetText("lvl2Guide1");
                }
                else if (selectedBacts.Count == 2) {
                    guideText.text = I18n.GetText("lvl2Guide2");
                }
            }

            if (GameManager.GM.currentLevel == 3) {
                guideText.text = I18n.GetText("lvl3Guide0");
                if (selectedBacts.Count == 1) {
                    guideText.text = I18n.GetText("lvl3Guide1");
                }
                else if (selectedBacts.Count == 2) {
                    guideText.text = I18n.GetText("lvl3Guide2");
                }
            }

            if (GameManager.GM.currentLevel == 4) {
                guideText.text = I18n.GetText("lvl4Guide0");
                if (selectedBacts.Count == 1) {
                    guideText.text = I18n.GetText("lvl4Guide1");
                }
            }

            if (GameManager.GM.currentLevel == 5) {
                guideText.text = I18n.GetText("lvl5Boss");
                if (selectedBacts.Count >= 1) {
                    guideText.text = I18n.GetText("lvl5Boss1");
                }
                if (selectedBacts.Count >= 2) {
                    guideText.text = I18n.GetText("lvl5Boss2");
                }
            }

            if (GameManager.GM.currentLevel == 10) {
                guideText.text = I18n.GetText("lvl10Boss0");
                if (selectedBacts.Count == 1) {
                    guideText.text = I18n.GetText("lvl10Boss1");
                }
                if (selectedBacts.Count == 2) {
                    guideText.text = I18n.GetText("lvl10Boss2");
                }
            }
            if (levelStarted) {
                guideText.transform.parent.gameObject.SetActive(false);
            }

            if (GameManager.GM.currentLevel > 5 && GameManager.GM.currentLevel != 10) {
                guideText.transform.parent.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// This clears isTarget before checkTouch runs, so the aim marker only shows for frames where
    /// the pointer is over a target.
    /// </summary>
    private void UpdateBactSelect()
    {
        foreach (var bact in bacts)
        {
            bact.isSelect = selectedBacts.Contains(bact);
            bact.isTarget = false;
        }
    }

    /// <summary>
    /// Any team left with only doctors is turned neutral. A team with no bacts has nothing to
    /// change. When the player is left with only doctors, this makes the next frame's check report
    /// a loss.
    /// </summary>
    private void checkAloneHelper() {
        foreach (Team checkingTeam in Enum.GetValues(typeof(Team))) { //every instance of alone doc to neutral
            var teamGroup = bacts.Where(bact => bact.team == checkingTeam).ToList();
            var isAlone = teamGroup.All(bact => bact.bactType == BactType.Doctor);

            if (isAlone) {
                foreach (var bact in teamGroup) {
                    bact.team = Team.Neutral;
                }
            }
        }
    }

    /// <summary>
    /// Drops selected bacts that another team has captured since they were chosen.
    /// </summary>
    private void unselectEnemyBact () {
        selectedBacts.RemoveWhere(delegate (Bact bact)
        {
            return bact.team != Team.Player; //remove!
        });
    }

    void checkTouch() {
        unselectEnemyBact();

        if (Input.GetMouseButton(0) == false && Input.GetMouseButtonUp(0) == false && Input.GetMouseButtonDown(0) == false) {
            return;
        }

        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        bool atDoctorSelect = false;

        // This far-off point means there is no target. Any magnitude over 100 makes the arrows
        // follow the pointer instead.
        Vector2 shootAimTouchPosition = new Vector2(-9999, -9999);

        var hits = Physics2D.RaycastAll(ray.origin, ray.direction, Mathf.Infinity);

        var bact = hits.Select(hit => hit.collider.gameObject.GetComponent<Bact>()).FirstOrDefault(bactHit => bactHit != null);

        if (bact)
        {
            // Counts only other selected bacts, so a doctor under the pointer cannot turn itself
            // into a target.
            bool hasSelectedDoctor = selectedBacts.Where(_bact =>
            {
                return _bact != bact;
            }).Any(_bact => _bact.bactType == BactType.Doctor);

            // Holding the pointer over the player's bacts adds each one it passes, and the sound
            // plays only for new additions.
            if (bact.team == Team.Player && Input.GetMouseButton(0) == true)
            {
                if (GameManager.GM.playerStats.stateSounds && !selectedBacts.Contains(bact))
                {
                    SelectSource.Play();
                }
                selectedBacts.Add(bact);

                // A long press on the same bact lasting over 300 ms casts a shield once.
                // longTouchNeedRelease blocks repeats until Update sees the release. Moving to
                // another bact restarts the timer.
                if (!longTouchNeedRelease)
                {
                    if (longTouchBact == bact)
                    {
                        var interval = DateTime.UtcNow - longTouchTime;
                        if (interval.TotalMilliseconds > 300)
                        {
                            bact.ApplyCircleDefendSkill();

                            longTouchBact = null;
                            longTouchNeedRelease = true;
                        }
                    }
                    else
                    {
                        longTouchBact = bact;
                        longTouchTime = DateTime.UtcNow;
                    }
                }
            }

            // Releasing over an enemy or neutral bact fires at it. Releasing over one of the
            // player's own bacts fires only while another selected bact is a doctor.
            var shouldFire = hasSelectedDoctor || bact.team != Team.Player;

            if (hasSelectedDoctor || bact.team != Team.Player){
                bact.isTarget = true;
                shootAimTouchPosition = bact.transform.position;
            }

            if (shouldFire && Input.GetMouseButtonUp(0) == true)
            {
                FireAll(bact);
            }

            
        } else {
            // Pressing on empty space drops the whole selection.
            if (Input.GetMouseButtonDown(0) == true) {
                selectedBacts.Clear();
            }
        }

        foreach (var _bact in bacts)
        {
            // Arrows are opaque only while the pointer is held. Bact enables them only for
            // selected bacts.
            _bact.transform.Find("Arrow").GetComponent<SpriteRenderer>().color = Input.GetMouseButton(0) ? new Color(1, 1, 1, 1) : new Color(1, 1, 1, 0);

            Vector2 aimPoint = shootAimTouchPosition.magnitude < 100 ? shootAimTouchPosition : (Vector2) Camera.main.ScreenToWorldPoint(Input.mousePosition);


            var arrowDiff = aimPoint - (Vector2)_bact.transform.position;

            _bact.transform.Find("Arrow").LookAt(Camera.main.ScreenToWorldPoint(Input.mousePosition));
            var bulletAngle = Mathf.Atan2(arrowDiff.y, arrowDiff.x) * Mathf.Rad2Deg;

            var component = _bact.transform.Find("Arrow").transform;
            component.rotation = Quaternion.AngleAxis(bulletAngle, Vector3.forward);
            // Arrow length and offset grow with distance. For example, a distance of 9 gives an x
            // scale of 0.673, placed 6.5 units along the direction.
            component.localScale = new Vector3(0.03f + arrowDiff.magnitude / 14, 0.5f, 1);
            component.localPosition = arrowDiff.normalized * (1.5f + arrowDiff.magnitude / 1.8f);
        }
    }

    private void UpdateUI()
    {
    }

    private void DrawShootLine()
    {
    }

    // Update is called once per frame
    void Update()
    {
        UpdateUI();
        UpdateGuideText();

        // Pausing freezes timing, the AI, input and the finish checks, but the guide text above
        // keeps updating.
        if (isPause){
            return;
        }

        if (PreLevelPopup.activeInHierarchy)
        {
            return;
        }

        if (levelStarted) {
            passLevelTime += Time.deltaTime;
        }

        CheckFinished();

        AI();

        UpdateBactSelect();

        // Release resets the long-press state so the next press can cast a shield again.
        if (Input.GetMouseButtonUp(0) == true) {
            longTouchNeedRelease = false;
            longTouchBact = null;
        }

        //Select

        checkTouch();

        checkAloneHelper();

        Resize();
    }

    private void Fire(Bact shooter, Bact target) {
        // The shooter sends half of its count, rounded down. For example, 25 sends 12 and keeps
        // 13. A count of 1 sends nothing, but it still starts the level.
        float shootVirusCount = (float) Math.Floor(shooter.virusCount / 2);

        Utilities.RepeatAction(shootVirusCount, (index) => {
            Vector2 distance = target.transform.position - shooter.transform.position;
            float bullets_angle = Mathf.Atan2(distance.y, distance.x) * Mathf.Rad2Deg + 90;
            // Bullets are spread around a ring of radius 0.3, by their index, with a random jitter
            // of up to 0.4.
            Vector2 ringOffset = (new Vector2(0.3f, 0).Rotate(360 * index / shootVirusCount));
            Quaternion quaternion = Quaternion.Euler(new Vector3(0, 0, bullets_angle));

            Transform bulletObject = Instantiate(virus, shooter.GetComponent<Rigidbody2D>().position + ringOffset + Utilities.RandomVector2(0.4f), quaternion);

            Virus bullet = bulletObject.GetComponent<Virus>();
            bullet.AddTarget(target);
            if (shooter.team == Team.Player) {
                bulletObject.GetComponent<Rigidbody2D>().mass *= effectMass;
            }
            if (shooter.team == Team.Player) {
                bulletObject.GetComponent<Virus>().acceleration *= effectSpeed;
            }
            bullet.team = shooter.team;
            bullet.parentType = shooter.bactType;
            // Collisions with the shooter's own colliders are ignored, so new bullets don't hit
            // their source.
            shooter.GetComponentsInChildren<Collider2D>().ForEach((collider, _index) => {
                Physics2D.IgnoreCollision(bullet.GetComponent<Collider2D>(), collider);
            });
        });

        shooter.virusCount -= shootVirusCount;

        StartingLevel();
    }

    /// <summary>
    /// Shooting at one of the player's own bacts sends only the selected doctors other than the
    /// target. Shooting at any other team sends every selected non-doctor. The selection is emptied
    /// afterwards in both cases.
    /// </summary>
    private void FireAll(Bact target) {
        foreach (var bact in selectedBacts) {
            if (target.team == Team.Player) {
                if (bact.bactType == BactType.Doctor && bact != target) { //if we shoot to player bact - only doctor fire
                    Fire(bact, target);
                }
            }
            else if (bact.bactType != BactType.Doctor) { //if shooting bact - all except doctor fire
                Fire(bact, target);
            }
        }

        selectedBacts.Clear();
    }
}
