using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections.Generic;

/// <summary>
/// Owns the background sprites, keyed by name; only one instance is expected, since Awake
/// overwrites the static reference.
/// </summary>
public class ImageManager : MonoBehaviour
{

    public Transform CGParent;
    public Transform BGParent;

    protected static ImageManager imInstance = null;
    protected Dictionary<string, BackgroundItem> BackgroundMap;

    private Dictionary<int, int> LayerOrderUsage;
    private int DefaultLayer = 100;
    private int NextLayerOrder;

    public static ImageManager Instance
    {
        get { return imInstance; }
    }

    void Awake()
    {
        // The last ImageManager to wake becomes Instance; any earlier one stays alive but
        // unreachable through it.
        imInstance = this;

        BackgroundMap = new Dictionary<string, BackgroundItem>();
    }

    /// <summary>
    /// Rebuilds the background set from a snapshot: everything present is removed first, so
    /// backgrounds not in the snapshot do not survive a restore.
    /// </summary>
    public void SetSnapshot(ImageManagerSnapshot Snapshot)
    {
        DestroyAllBackgrounds();

        // Set backgrounds
        foreach (SnapshotBackground bg in Snapshot.BGList)
        {
            // Resources.Load returns null when the file is missing, and AddBackground then fails
            // on T.width.
            Texture2D loadedBG = Resources.Load(bg.Filename) as Texture2D;

            // AddBackground flips Y and sets a default sorting order; both are overwritten just
            // below with the saved values.
            BackgroundItem ii = AddBackground(bg.Name, bg.Filename, loadedBG, (int)bg.LocalPosition.x, (int)bg.LocalPosition.y, bg.SpriteRendererColor);
            ii.spriteRenderer.sortingOrder = bg.SpriteRendererSortingOrder;
            // The saved local position is already in flipped space, so it replaces the 720 - Y
            // result from AddBackground.
            ii.transform.localPosition = bg.LocalPosition;
            ii.transform.localScale = bg.LocalScale;

            // Only the background whose texture matched the transition texture at save time is
            // handed back to TransitionManager.
            if (bg.Transition)
            {
                TransitionManager.Instance.SetCurrentBackground(loadedBG);
            }
        }
    }

    /// <summary>
    /// Removes all backgrounds except one by name.
    /// </summary>
    public void RemoveAllBackgroundsExcept(string Name)
    {
        // Keys are collected first because RemoveBackground edits BackgroundMap, and changing a
        // dictionary while enumerating it throws.
        List<string> removalList = new List<string>();
        foreach (string s in BackgroundMap.Keys)
        {
            if (s != Name)
            {
                removalList.Add(s);
            }
        }

        foreach (string s in removalList)
        {
            RemoveBackground(s);
        }
        removalList.Clear();
    }

    /// <summary>
    /// Destroys all backgrounds.
    /// </summary>
    protected void DestroyAllBackgrounds()
    {
        //Destroy all backgrounds
        List<string> removalList = new List<string>();
        // Same two-pass removal as above, to avoid modifying BackgroundMap during enumeration.
        foreach (string s in BackgroundMap.Keys)
        {
            removalList.Add(s);
        }

        foreach (string s in removalList)
        {
            RemoveBackground(s);
        }
        removalList.Clear();
    }

    /// <summary>
    /// Captures name, file, colour, sorting order, position and scale of each background; the
    /// texture itself is not stored and must be reloadable from Filename.
    /// </summary>
    public ImageManagerSnapshot GetSnapshot()
    {
        Texture2D tTexture = null;
        // TransitionManager may be absent; tTexture then stays null and no background is marked as
        // the transition one.
        if (TransitionManager.Instance != null)
        {
            tTexture = TransitionManager.Instance.GetCurrentBackground();
        }

        bool TransitionSaved = false;

        ImageManagerSnapshot ims = new ImageManagerSnapshot();

        //Save backgrounds
        foreach (string s in BackgroundMap.Keys)
        {
            BackgroundItem ii = BackgroundMap[s];
            SnapshotBackground ssb = new SnapshotBackground();
            ssb.Name = s;
            ssb.Filename = ii.ActualFilename;
            ssb.SpriteRendererColor = ii.spriteRenderer.color;
            ssb.SpriteRendererSortingOrder = ii.spriteRenderer.sortingOrder;
            ssb.LocalPosition = ii.transform.localPosition;
            ssb.LocalScale = ii.transform.localScale;

            // Reference comparison: only a background built from the same Texture2D object as the
            // transition's current one matches.
            if (ii.spriteRenderer.sprite.texture == tTexture)
            {
                ssb.Transition = true;
                TransitionSaved = true;
            }
            ims.BGList.Add(ssb);
        }

        return ims;
    }

    /// <summary>
    /// Returns null when the name is unknown, because TryGetValue leaves the out value at its
    /// default.
    /// </summary>
    protected BackgroundItem GetBackgroundImageByName(string Name)
    {
        BackgroundItem ii;

        if (BackgroundMap.TryGetValue(Name, out ii))
            return ii;

        return ii;
    }


    /***************Background Code****************/

    /// <summary>
    /// Adds a background by name.
    /// </summary>
    /// <param name="Name">The background name. Backgrounds are referenced via name.</param>
    /// <param name="ActualFilename">The background image file name.</param>
    /// <param name="T">The loaded Texture2D object.</param>
    /// <param name="X">The background position on the X axis.</param>
    /// <param name="Y">The background position on the Y axis.</param>
    /// <param name="InitialColor">The initial color of the background.</param>
    /// <returns>The new BackgroundItem.</returns>
    public BackgroundItem AddBackground(string Name, string ActualFilename, Texture2D T, int X, int Y, Color InitialColor)
    {
        //Create a new GameObject (assigned under the wrapper object)
        GameObject IG = new GameObject(Name);

        //Assign a BackgroundItem component
        BackgroundItem ii = IG.AddComponent<BackgroundItem>();
        ii.Name = Name;
        ii.ActualFilename = ActualFilename;

        //Assign a SpriteRenderer component
        ii.spriteRenderer = IG.AddComponent<SpriteRenderer>();
        ii.spriteRenderer.color = InitialColor;
        // Later backgrounds draw above earlier ones: with 2 children already under BGParent the
        // new one gets -300 + 2 = -298. The count is taken before this object is parented.
        ii.spriteRenderer.sortingOrder = -300 + BGParent.childCount;

        //Create a new Sprite from the loaded image
        ii.spriteRenderer.sprite = Sprite.Create(T, new Rect(0, 0, T.width, T.height), new Vector2(0, 1.0f));

        //Set UI item properties
        ii.transform.SetParent(BGParent);
        // Y is given top-down in a 720-high space; Y = 100 lands at local y = 620.
        ii.transform.localPosition = new Vector3(X, 720 - Y, 0);
        // Scale 100 pairs with Sprite.Create's default of 100 pixels per unit.
        ii.transform.localScale = new Vector3(100, 100, 1);

        IG.layer = LayerMask.NameToLayer("Background");

        //Add to the map
        BackgroundMap.Add(Name, ii);

        return ii;
    }

    /// <summary>
    /// Removes a background.
    /// </summary>
    /// <param name="Item">The BackgroundItem to remove.</param>
    public void RemoveBackground(BackgroundItem Item)
    {
        // Destroyed guards against destroying the same item twice when it is removed both by
        // reference and by name.
        if ((Item != null) && (!Item.Destroyed))
        {
            Destroy(Item.gameObject);
            BackgroundMap.Remove(Item.Name);
            Item.Destroyed = true;
        }
    }

    /// <summary>
    /// Removes a background by name.
    /// </summary>
    /// <param name="Name">The background name.</param>
    public bool RemoveBackground(string Name)
    {
        bool bReturnValue = false;
        BackgroundItem Item;
        if (BackgroundMap.TryGetValue(Name, out Item))
        {
            Destroy(Item.gameObject);
            Item.Destroyed = true;
            bReturnValue = true;
        }
        // Removing an absent key is harmless, so this runs whether or not the lookup found the
        // item.
        BackgroundMap.Remove(Name);
        return bReturnValue;
    }

    public void RemoveBackground()
    {
        // Only Destroy is called during enumeration; the map is emptied afterwards, so the
        // collection is not modified mid-loop.
        foreach (string key in BackgroundMap.Keys)
        {
            BackgroundItem Item;
            if (BackgroundMap.TryGetValue(key, out Item))
            {
                Destroy(Item.gameObject);
                Item.Destroyed = true;
            }
        }

        BackgroundMap.Clear();
    }

    /// <summary>
    /// Sets background color.
    /// </summary>
    /// <param name="Name">The background name.</param>
    /// <param name="c">The color to apply to the background.</param>
    public void BackgroundColor(string Name, Color c)
    {
        BackgroundItem ii;
        if (BackgroundMap.TryGetValue(Name, out ii))
        {
            ii.spriteRenderer.color = c;
        }
    }

    /// <summary>
    /// Sets background transparency.
    /// </summary>
    /// <param name="Name">The background image name.</param>
    /// <param name="A">The new transparency value.</param>
    /// <returns>True if the background exists with the provided name, false if it does not.</returns>
    public bool Transparency(string Name, int A)
    {
        BackgroundItem ii;
        if (BackgroundMap.TryGetValue(Name, out ii))
        {
            Color c = ii.spriteRenderer.color;
            // A is on a 0–255 scale; 128 gives alpha about 0.502. RGB keep their current values.
            c.a = A / 255.0f;
            ii.spriteRenderer.color = c;
            return true;
        }

        return false;
    }

    public bool FadeInBackground(string Name, float Duration, TweenCallback Complete)
    {
        BackgroundItem Item;
        if (BackgroundMap.TryGetValue(Name, out Item))
        {
            // Alpha is reset to 0 first so the fade always starts from fully transparent, whatever
            // tint the background had.
            Item.spriteRenderer.color = new Color(1, 1, 1, 0);
            Item.spriteRenderer.DOColor(Color.white, Duration).SetEase(Ease.Linear).OnComplete(() =>
            {
                // Colour is set explicitly to exact white when the tween completes, and then
                // Complete is invoked; Complete must not be null here.
                Item.spriteRenderer.color = Color.white;
                Complete();
            });
            return true;
        }
        return false;
    }

    /// <summary>
    /// Shakes a backround.
    /// </summary>
    /// <param name="Name">The background name.</param>
    /// <param name="XAmount">The shake amount on the X axis.</param>
    /// <param name="YAmount">The shake amount on the Y axis.</param>
    /// <param name="Duration">Duration of the shake, in milliseconds.</param>
    /// <param name="Speed">Shake speed.</param>
    /// <param name="Complete">TweenCallback issued upon shake completion.</param>
    public Tweener Shake(string Name, int XAmount, int YAmount, int Duration, int Speed, TweenCallback Complete)
    {
        BackgroundItem Item;
        if (BackgroundMap.TryGetValue(Name, out Item))
        {
            Vector2 XY = new Vector2(XAmount, YAmount);
            // Duration is in milliseconds and becomes seconds: 500 gives 0.5. Speed / 10 is
            // integer division, so 25 gives 2 vibrato and anything below 10 gives 0.
            return Item.transform.DOShakePosition(Duration / 1000.0f, XY, Speed / 10, 0, false).OnComplete(Complete);
        }
        return null;
    }

    /// <summary>
    /// Fades a background to white.
    /// </summary>
    /// <param name="Name">The background name.</param>
    /// <param name="Duration">Duration of the fade.</param>
    /// <param name="Complete">TweenCallback issued upon tween completion.</param>
    public Tweener FadeBackgroundToWhite(string Name, float Duration, TweenCallback Complete)
    {
        BackgroundItem Item;
        if (BackgroundMap.TryGetValue(Name, out Item))
        {
            Item.spriteRenderer.color = new Color(1, 1, 1, 0);
            return Item.spriteRenderer.DOColor(Color.white, Duration).SetEase(Ease.Linear).OnComplete(() =>
            {
                Item.spriteRenderer.color = Color.white;
                Complete();
            });
        }

        return null;
    }

    /// <summary>
    /// Returns null and Remove = None when the name is unknown; otherwise Remove = Background so
    /// the caller knows what kind of target to clean up.
    /// </summary>
    public Tweener FadeOut(string Name, float Duration, TweenCallback Complete, out FadeOutGSC.RemoveType Remove, FadeOutGSC.SetRemoveTargetDelegate SetRemoveTarget)
    {
        BackgroundItem Item;

        Item = GetBackgroundImageByName(Name);
        if (Item != null)
        {
            Remove = FadeOutGSC.RemoveType.Background;
            
            // Durations under 0.01 s skip the tween and call Complete at once; SetRemoveTarget is
            // not called on this path.
            if (Duration < 0.01f)
            {
                Complete();
                return null;
            }
            else
            {
                SetRemoveTarget(Item, null, null, null, null);
                return Item.spriteRenderer.DOColor(new Color(1, 1, 1, 0), Duration).SetEase(Ease.Linear).OnComplete(Complete);
            }
        }
        Remove = FadeOutGSC.RemoveType.None;
        return null;
    }

    public void FadeOutBackground(float Duration)
    {
        // i counts only the first background that has a renderer; it decides whether the warning
        // below is logged.
        int i = 0;
        foreach (BackgroundItem b in BackgroundMap.Values)
        {
            if (i == 0)
            {
                if (b.spriteRenderer != null)
                {
                    // The first background fades over at least 1 second even when a shorter
                    // Duration is asked for; e.g. 0.3 becomes 1.0.
                    b.spriteRenderer.DOColor(new Color(1, 1, 1, 0), Mathf.Max(1.0f, Duration)).SetEase(Ease.Linear);
                    i++;
                }
            }
            else
            {
                b.spriteRenderer.DOColor(Color.clear, Duration).SetEase(Ease.Linear);
            }
        }

        if (i == 0)
        {
            Debug.LogWarning("No background found! Short circuiting Complete!");
        }
    }
}
