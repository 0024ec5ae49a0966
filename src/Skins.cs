/*
 * Holds four serialized lists of skin sprites and lets callers reach them by field name through
 * reflection; propertyName lists those names in the order SkinManager lays out its grids.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class SkinStuff
{
    public Sprite icon;
}

public class Skins : MonoBehaviour
{

    public List<SkinStuff> spriteForMoney;
    public List<SkinStuff> spriteForRareMoney;
    public List<SkinStuff> spriteForPush;
    public List<SkinStuff> spriteForPushWithKey;
    public object this[string propertyName]
    {
        get
        {
            // The name must match a public instance field; otherwise GetField returns null and
            // this throws.
            return this.GetType().GetField(propertyName).GetValue(this);
        }

    }

    public List<string> propertyName = new List<string> {
        "spriteForMoney",
        "spriteForRareMoney",
        "spriteForPush",
        "spriteForPushWithKey"
    };

    public SkinStuff GetSkin(string spriteType, int spriteIndex)
    {
        return ((List<SkinStuff>)this[spriteType])[spriteIndex];
    }

 

}
