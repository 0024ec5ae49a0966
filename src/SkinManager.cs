/*
 * Builds and refreshes a skin shop: each group of the Skins component fills one grid with buttons
 * that show an icon, a price or unlock countdown, and a selection mark. FillUI runs on Start and
 * again every frame, reusing existing grid children and instantiating only missing ones. Each new
 * button gets a click handler that buys, unlocks and selects skins through the shared player stats
 * in GameManager.GM. A purchase records an OpenedSkin whose openedAfter tick marks when it becomes
 * usable, and every click ends with a save.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using System;

public class SkinManager : MonoBehaviour
{
    public Transform skins;
    public Transform[] grids;
    public Sprite[] moneyIcons;
    public Transform SkinButtonPrefab;

    /// <summary>
    /// Base prices indexed by a skin's position inside its group; getPrice multiplies them by ten,
    /// and an index must stay below the array's 18 entries.
    /// </summary>
    private int[] priceArray = {
            0, 0, 10, 20, 25, 50, 100,
            150, 200, 250, 500, 1000, 1500, 2000,
            2500, 5000, 10000, 15000

    };

    private void Start()
    {
        FillUI();
   
    }

    /// <summary>
    /// Resolves the selected skin from player stats, falling back to the spriteForMoney group when
    /// no group name is stored; the stored index is used as is.
    /// </summary>
    public static SkinStuff getSprites(Transform skinsPrefab)
    {
        string selectedGroupName = GameManager.GM.playerStats.selectedSkinGroupName;
        if(selectedGroupName == string.Empty)
        {
            selectedGroupName = "spriteForMoney";
        }
        return skinsPrefab.GetComponent<Skins>().GetSkin(selectedGroupName, GameManager.GM.playerStats.selectedSkinIndex);
    }

    private int getPrice(int index)
    {
        // Example: index 4 reads 25 and returns 250.
        return this.priceArray[index] * 10;
    }

    private Transform createGridItem(int index, int innerIndex, string spriteGroupName)
    {
        Transform skinPrefab = Instantiate(SkinButtonPrefab, grids[index]);
        // One handler serves both the item and its ButtonPrice child, so either click runs the
        // same try-open and select logic.
        UnityEngine.Events.UnityAction pushButton = delegate {
            AnalitycsStuff.OnSkinClick(innerIndex, spriteGroupName, "tryOpen");

            OpenedSkin currentOpen = GameManager.GM.playerStats.openedSkin.Find(x => x.index == innerIndex && x.groupName == spriteGroupName);

            if (currentOpen == null)
            {
                // True when no opened skin is still waiting on its timer, and also when the list
                // is empty, so only one timed unlock can run at a time.
                bool openAll = GameManager.GM.playerStats.openedSkin.All(skin2 => skin2.openedAfter < DateTime.Now.Ticks);
                bool canOpen = false;
                int priceForCurrent = this.getPrice(innerIndex);

                // Only this group can set canOpen here; for other groups it stays false, so
                // clicking an unowned skin adds no entry.
                if (spriteGroupName == "spriteForPushWithKey")
                {
                    canOpen = GameManager.GM.playerStats.vialCount >= priceForCurrent && openAll;
                    if (canOpen)
                    {
                        GameManager.GM.playerStats.vialCount = GameManager.GM.playerStats.vialCount - priceForCurrent;
                    }
                }


                
                

                Debug.Log("canOpen "+ canOpen);
                
                int openAfterHours = 3;
                // Push groups unlock three hours from now; other groups are usable immediately.
                long openAfter = (spriteGroupName.In("spriteForPush", "spriteForPushWithKey") ? DateTime.Now.AddHours(openAfterHours).Ticks : DateTime.Now.Ticks);
                if (canOpen)
                {
                    OpenedSkin newOpen = new OpenedSkin
                    {
                        groupName = spriteGroupName,
                        index = innerIndex,
                        openedAfter = openAfter
                    };
                    AnalitycsStuff.OnSkinClick(innerIndex, spriteGroupName, "successOpen");
                    GameManager.GM.playerStats.openedSkin.Add(newOpen);
                    if (spriteGroupName.In("spriteForPush", "spriteForPushWithKey"))
                    {
                        // Requests a notification timed for the end of the wait, 3 × 60 = 180
                        // minutes.
                        PushNotification.instance.createPushBoxWillBeOpenedInMinutes(openAfterHours*60);
                    }

                    
                }
            }
            // Looked up again so a skin added just above is included; a freshly bought push skin
            // still has a future openedAfter and is not selected yet.
            currentOpen = GameManager.GM.playerStats.openedSkin.Find(x => x.index == innerIndex && x.groupName == spriteGroupName);
            if (currentOpen != null)
            {
                if (currentOpen.openedAfter < System.DateTime.Now.Ticks)
                {
                    GameManager.GM.playerStats.selectedSkinIndex = innerIndex;
                    GameManager.GM.playerStats.selectedSkinGroupName = spriteGroupName;
                }

            }
            // Saves after every click, whether or not anything changed.
            GameManager.GM.SaveGame();
        };
        skinPrefab.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(pushButton);
        skinPrefab.Find("ButtonPrice").GetComponent<UnityEngine.UI.Button>().onClick.AddListener(pushButton);
        return skinPrefab;
    }

    private void FillUI()
    {
        Skins calculatedSkins = this.skins.GetComponent<Skins>();        
        int index = 0;
        // Groups are visited in propertyName order, and index maps each group to the grid at the
        // same position in grids.
        foreach (string spriteGroupName in calculatedSkins.propertyName)
        {
            List<SkinStuff> groupSkins = (List<SkinStuff>)calculatedSkins[spriteGroupName];
            int innerIndex = 0;
            foreach (SkinStuff skin in groupSkins )
            {
                Transform myTransform;
                // Existing children are reused, so the repeated FillUI calls from Update create
                // each button only once.
                if(grids[index].childCount > innerIndex)
                {
                    myTransform = grids[index].GetChild(innerIndex);
                } else
                {
                    myTransform = this.createGridItem(index, innerIndex, spriteGroupName);
                }

                
                bool chosen = GameManager.GM.playerStats.selectedSkinGroupName == spriteGroupName && GameManager.GM.playerStats.selectedSkinIndex == innerIndex;
                OpenedSkin currentOpen = GameManager.GM.playerStats.openedSkin.Find(x => x.index == innerIndex && x.groupName == spriteGroupName);
                // A skin counts as opened only after its openedAfter tick has passed; until then
                // the price button stays visible and shows the countdown.
                bool opened = currentOpen != null && currentOpen.openedAfter < System.DateTime.Now.Ticks;
                myTransform.Find("Sprite").GetComponent<UnityEngine.UI.Image>().sprite = skin.icon;
                myTransform.Find("ButtonPrice").gameObject.SetActive(!opened);
                myTransform.Find("Selected").gameObject.SetActive(chosen);

                if(currentOpen != null)
                {
                    // Negative remaining time is clamped to zero; for example, 90 minutes left
                    // prints 01:30:00. Hours excludes whole days.
                    TimeSpan passTime = TimeSpan.FromTicks(Math.Max((currentOpen.openedAfter - System.DateTime.Now.Ticks), 0));
                    string formatted = string.Format("{0:D2}:{1:D2}:{2:D2}",
                      passTime.Hours,
                      passTime.Minutes,
                      passTime.Seconds);
                    // includeInactive is true because ButtonPrice may already have been
                    // deactivated above once the skin is opened.
                    myTransform.Find("ButtonPrice").GetComponentInChildren<UnityEngine.UI.Text>(true).text = formatted;
                } else if (spriteGroupName.In("spriteForPush", "spriteForPushWithKey")){
                    // Example: a push skin at index 2 shows "100 + 3h".
                    myTransform.Find("ButtonPrice/Text").GetComponent<UnityEngine.UI.Text>().text = this.getPrice(innerIndex) + " + 3h";
                } else
                {
                    myTransform.Find("ButtonPrice/Text").GetComponent<UnityEngine.UI.Text>().text = ""+this.getPrice(innerIndex);
                }



                innerIndex++;
            }
            
            index++;
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Rebuilding every frame keeps prices, countdowns and selection marks current as timers
        // run out.
        FillUI();
    }
}
