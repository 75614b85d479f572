/*
 * Caches sprites for the story scene and tracks the current speaker. SameCharacterCheck reduces a
 * sprite name to a character tag and reports whether it changed. GetCharacterSprite and
 * GetBalloonSprite look sprites up by name and load them through SickGod only on a miss. Clear
 * empties both lists.
 */
using System.Collections.Generic;
using UnityEngine;

public class StoryManagerCache : MonoBehaviour
{
    [Header("角色標籤")]
    public string charTag = string.Empty;

    [Header("對話角色暫存")]
    public List<Sprite> charSprites = new List<Sprite>();

    [Header("對話框暫存")]
    public List<Sprite> balloonSprites = new List<Sprite>();

    public bool SameCharacterCheck( string tag )
    {
        string last = charTag;

        // Order matters: "TuTu_W" is tested before "TuTu" because every name containing the first
        // also contains the second. A name matching none of the tags leaves charTag unchanged and
        // so reports the same speaker.
        if( tag.Contains("TuTu_W") )
        {
            charTag = "TuTu_W";
        }
        else if( tag.Contains("TuTu") )
        {
            charTag = "TuTu";
        }
        else if( tag.Contains("Cat") )
        {
            charTag = "Cat";
        }
        else if( tag.Contains("Bo") )
        {
            charTag = "Bo";
        }
        else if( tag.Contains("Zombie") )
        {
            charTag = "Zombie";
        }
        else if( tag.Contains("Monster") )
        {
            charTag = "Monster";
        }

        // For example, "TuTu_W_a" followed by "TuTu_b" changes the tag from TuTu_W to TuTu and
        // returns false.
        return charTag == last;
    }

    public Sprite GetCharacterSprite( string sprName )
    {
        foreach( var spr in charSprites )
        {
            if (spr.name == sprName)
            {
                return spr;
            }
        }

        Sprite target = SickGod.GetStoryCharacter(sprName);
        charSprites.Add(target);

        return target;
    }

    /// <summary>
    /// Keyed by charTag, so SameCharacterCheck must run first for a new speaker to get that
    /// speaker's balloon.
    /// </summary>
    public Sprite GetBalloonSprite()
    {
        foreach( var spr in balloonSprites )
        {
            if (spr.name == charTag)
            {
                return spr;
            }
        }

        Sprite target = SickGod.GetStoryBalloon(charTag);
        balloonSprites.Add(target);

        return target;
    }

    public void Clear()
    {
        charSprites.Clear();
        balloonSprites.Clear();
    }
}
