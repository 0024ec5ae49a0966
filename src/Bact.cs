/*
 * Runs one cell unit that holds a virus count. Each frame it picks a sprite from its type and team
 * and shows the rounded count. In play mode it also eases its scale toward a size set by the count
 * and the capacity, and shows the aim, arrow and selection markers from the isSelect and isTarget
 * flags that the level manager sets. Once the level has started, the count grows logistically.
 * ApplyDamage is the entry point for incoming Virus hits, and it changes the owner when the count
 * falls below zero.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class Bact : MonoBehaviour {

    public float virusCount = 10f;
    public float maxVirusCount = 100f;
    public Text virusCountText;
    public Team team;
    public List<Sprite> doctorSprite;
    public List<Sprite> regularSprite;

    public bool isSelect, isTarget;

    public BactType bactType;

    public Transform defendCircle;

    public Transform skins;

    public float sizeChangeSpeed = 0;

    public float currectSize = 0.3f;

    public GameObject damageNumber;

    SpriteRenderer spriteRenderer;
    SpriteRenderer bacteriaArrow;
    SpriteRenderer aimSpriteRender;
    SpriteRenderer selectedSprite;



    // Use this for initialization
    void Start () {
        virusCountText = gameObject.GetComponentInChildren<Text>();
        spriteRenderer = gameObject.GetComponent<SpriteRenderer>();
        bacteriaArrow = transform.Find("Arrow").GetComponent<SpriteRenderer>();

        aimSpriteRender = transform.Find("Aim").GetComponent<SpriteRenderer>();
        selectedSprite = transform.Find("Selected").GetComponent<SpriteRenderer>();
    }

    private void ChangeText()
    {
        virusCountText.text = "" + Mathf.RoundToInt(virusCount);
    }

    private void CalculateSize() {
        // The capacity also shifts the base size. For example, count 50 with max 100 gives 0.55 +
        // 0.125 + (0.5102 - 0.33) ≈ 0.855.
        var targetSize = 0.55f + virusCount / maxVirusCount / 4 + (maxVirusCount / 196 - 0.33f);
        // This is a per-frame spring and damper. Velocity gains 20% of the remaining error, decays
        // by 8%, and moves the size by 14% of itself. The capture kick in ApplyDamage feeds this
        // velocity.
        sizeChangeSpeed += (targetSize - currectSize) * 0.2f;
        sizeChangeSpeed *= 0.92f;
        currectSize += sizeChangeSpeed * 0.14F;

        transform.localScale = new Vector3(currectSize, currectSize, 1);
    }

    // Update is called once per frame
    void Update () {
        // The sprite lists are indexed by the numeric team value, so each list needs an entry for
        // every team it can show.
        if (bactType == BactType.Doctor) {
            spriteRenderer.sprite = doctorSprite[(int) team];
        }
        else {
            if (team == Team.Player) {
                var skin = SkinManager.getSprites(skins);
                var customSprite = skin.icon;
                spriteRenderer.sprite = customSprite;
            }
            else {
                spriteRenderer.sprite = regularSprite[(int)team];
            }
        }

            ChangeText();

        // In the editor outside play mode, only the sprite and the text are refreshed.
        if (Application.isPlaying == false) {
            return;
        }

        
        CalculateSize();

        aimSpriteRender.enabled = isTarget;
        bacteriaArrow.enabled = isSelect;
        selectedSprite.enabled = isSelect;

        if (!CurrentLevelManagerScript.levelStarted) {
            return;
        }

        // Neutral cells both cap at a third of the maximum and grow a third as fast. Above that
        // cap the factor goes negative, so the count decays back toward it. The 5% floor lets an
        // empty cell regrow. For example, a player cell at 10/100 gains 10 × 0.13 × 0.9 = 1.17 per
        // second.
        var multiplier = (team == Team.Neutral ? 0.33f : 1); //neutral regenerates 3x slowly
        virusCount += Math.Max(virusCount, maxVirusCount * 0.05f) * 0.13f * (1 - virusCount / (maxVirusCount * multiplier)) * Time.deltaTime * multiplier;

        var shield = transform.Find("Shield");
        if (shield) {
            shield.Rotate(Vector3.forward * Time.deltaTime * 60);
        }
    }

    public void ApplyDamage (Virus virus) {
        // Same-team hits reinforce the cell, by +1 or by +2 from a doctor. Enemy hits remove 1.3.
        if (virus.team == team && virus.parentType != BactType.Doctor) {
            virusCount++; //from same team
        }
        else if (virus.team == team && virus.parentType == BactType.Doctor) {
            virusCount += 2; //from same doctor - x2
        }
        else { //from enemy
            virusCount -= 1.3f; //from enemy

            // A floating number appears only when the rounded count is a multiple of 5. For
            // example, 11.3 becomes 10 and shows "10".
            if (Mathf.Round(virusCount) % 5 == 0) {
                var number = Instantiate(damageNumber, this.gameObject.GetComponent<Rigidbody2D>().position * 10 + Utilities.RandomVector2(8), Quaternion.identity);
                number.transform.SetParent(GameManager.GM.canvasForEffect, false);

                var numberText = number.GetComponent<Text>();
                numberText.text = "" + Mathf.Round(virusCount);
            }

            // On capture the cell restarts at 8 under the shooter's team, and the size gets a
            // kick.
            if (virusCount < 0) {
                sizeChangeSpeed += 0.25f;
                virusCount = 8;
                team = virus.team;
            }
        }
    }

    /// <summary>
    /// The circle takes this cell's team, so it only pushes viruses from other teams.
    /// </summary>
    public void ApplyCircleDefendSkill () {
        var defendCircleObject = Instantiate(defendCircle, this.gameObject.GetComponent<Rigidbody2D>().position, Quaternion.identity);
        var defendCircleScript = defendCircleObject.GetComponent<DefendCircle>();
        defendCircleScript.team = team;
    }
}
