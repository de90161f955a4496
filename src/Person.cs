/*
 * Holds one person's gift, mood and color tastes, and judges the gifts dropped on them. Gift calls
 * DetachGift when the player picks up a held gift and Receive when one is dropped. Receive
 * compares the gift with the person's preferred colors and with the last gift recorded through
 * SetOwnGiftObject, then sets happiness, animator trigger, tooltip text and sound, parents the
 * gift, and reports to the GameController. ChooseGift picks the color this person gives according
 * to giftingBehaviour. The tooltip strings are built as rich text from the color assets.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class Person : MonoBehaviour
{
    public GiftingBehaviour giftingBehaviour;
    public GiftColor giftingColor;
    /// <summary>
    /// PrettyName, PrettyLikes and PersonColorScheme index entries 0 and 1, so this list needs at
    /// least two entries. Two equal entries are shown as "likes only".
    /// </summary>
    public List<GiftColor> preferredColors = new List<GiftColor>();
    public GameObject currentGift;
    public GameController gameController;

    /// <summary>
    /// Appearances of the gifts set through SetOwnGiftObject. Only the last one is checked, to spot
    /// the person being handed back that gift.
    /// </summary>
    private List<Appearance> giftAppearanceHistory = new List<Appearance>();

    [Range(0.0f, 1.0f)]
    public float happiness = 0.5f;
    /// <summary>
    /// Change in happiness caused by the most recent Receive call.
    /// </summary>
    public float deltaHappiness;
    /// <summary>
    /// While true, hovering shows no likes tooltip; Receive sets it after judging a colored gift.
    /// </summary>
    public bool locked = true;
    
    private TextMesh _tooltip;

    void Start()
    {
        // A gift assigned in the scene is recorded and snapped into the holder without animation.
        if (currentGift != null)
        {
            SetOwnGiftObject(currentGift);
        }
        
        // Looked up at Start, which replaces any value set in the inspector.
        gameController = FindObjectOfType<GameController>();
        _tooltip = GameObject.FindGameObjectWithTag("Tooltip").GetComponent<TextMesh>();
    }

    public void SetOwnGiftObject(GameObject obj)
    {
        // The appearance is recorded before attaching, so Receive can later recognise this exact
        // gift.
        giftAppearanceHistory.Add(obj.GetComponent<Appearance>());
        AttachGift(obj.GetComponent<Gift>(), false);

        currentGift = obj;
    }

    public void DraggingGift(Gift gift)
    {
    }

    public void Receive(Gift gift)
    {
        if (currentGift != null)
        {
            // This person is already unpacking a gift.
            return;
        }
        
        // A gift without a color is neither taken nor attached and only costs happiness.
        if (gift.color != null)
        {
            var giftAppearance = gift.gameObject.GetComponent<Appearance>();

            // Locks the gift so it cannot be dragged again until DetachGift unlocks it.
            gift.locked = true;

            // The check compares Appearance component instances, so it matches only the very
            // object recorded last, not a look-alike.
            if (giftAppearance != GetCurrentOwnGiftAppearance())
            {
                if (preferredColors.Contains(gift.color))
                {
                    // A preferred color sets happiness straight to 1, whatever its previous value.
                    happiness = 1;
                    deltaHappiness = 1;
                    gameObject.GetComponent<Animator>().SetTrigger("Happy");
                    _tooltip.text = "Sweet! I always\nwanted one of these!";
                    gameController.sounds.PlayCheer();
                }
                else
                {
                    // Drops by 0.3, caps at 0.5 and stops at 0. Example: 0.9 becomes 0.5, so the
                    // delta is -0.4. It is computed before happiness changes.
                    deltaHappiness = Mathf.Clamp01(Mathf.Min(0.5f, happiness - 0.3f)) - happiness;
                    happiness = Mathf.Min(0.5f, happiness - 0.3f);
                    gameObject.GetComponent<Animator>().SetTrigger("Sad");
                    _tooltip.text = "Oh... well...";
                    gameController.sounds.PlayMeh();
                }
            }
            else
            {
                // Handing back the person's own gift drops happiness to 0, so the delta is minus
                // the old value.
                deltaHappiness = -happiness;
                happiness = 0;
                gameObject.GetComponent<Animator>().SetTrigger("Angry");
                _tooltip.text = "What? I literally\njust gave you this!";
                gameController.sounds.PlayBuh();
            }
            
            locked = true;
            
            // The animated overload is used, which fires Hold instead of snapping the gift into
            // place.
            AttachGift(gift);

            // The report comes after attaching, so GameController sees the gift already parented
            // and currentGift already set.
            NotifyGiftReceived(gift.gameObject, gameObject);
        }
        else
        {
            // Example: happiness 0.2 becomes -0.1 here and then 0 after the clamp below.
            happiness = Mathf.Min(0.5f, happiness - 0.3f);
            deltaHappiness = -0.3f;
        }

        // Keeps happiness inside the 0 to 1 range declared on the field for every path above.
        happiness = Mathf.Clamp01(happiness);
    }

    /// <summary>
    /// Returns the newest recorded appearance, or null when none has been recorded.
    /// </summary>
    private Appearance GetCurrentOwnGiftAppearance()
    {
        if (giftAppearanceHistory.Count > 0)
        {
            return giftAppearanceHistory[giftAppearanceHistory.Count - 1];
        }

        return null;
    }
    
    public bool HasGift()
    {
        return currentGift != null;
    }

    public void AttachGift(Gift gift)
    {
        AttachGift(gift, true);
    }

    /// <summary>
    /// Parents the gift under the direct child named giftHolder. The animated path leaves
    /// positioning to the gift's Hold animation, and the instant path puts the gift at the holder's
    /// origin.
    /// </summary>
    public void AttachGift(Gift gift, bool animated)
    {
        Transform giftHolder = FindChildByName("giftHolder");
        gift.gameObject.transform.parent = giftHolder;

        if (animated)
        {
            gift.gameObject.GetComponent<Animator>().SetTrigger("Hold");
        }
        else
        {
            gift.gameObject.transform.localPosition = Vector3.zero;
        }
        
        
        currentGift = gift.gameObject;
    }

    void NotifyGiftReceived(GameObject giftObject, GameObject friendObject)
    {
        gameController.OnGiftReceived(giftObject, friendObject);
    }

    public GameObject DetachGift()
    {
        return DetachGift(null);
    }
    
    /// <summary>
    /// With no argument, the first Gift in this object or its children is used. The gift is
    /// released only if it is the current gift; it is then unlocked and currentGift is cleared, but
    /// its parent is left unchanged. Returns the released object or null.
    /// </summary>
    public GameObject DetachGift(Gift gift)
    {
        GameObject retVal = null;
        
        if (gift == null)
        {
            gift = GetComponentInChildren<Gift>();
        }
        
        if (currentGift != null && gift == currentGift.GetComponent<Gift>())
        {
            retVal = gift.gameObject;
            gift.locked = false;
            currentGift = null;
        }

        return retVal;
    }

    /// <summary>
    /// Searches direct children only and returns the first match by name, or null.
    /// </summary>
    private Transform FindChildByName(string name)
    {
        foreach (Transform child in transform)
        {
            if (child.name == name)
            {
                return child;
            }
        }

        return null;
    }

    /// <summary>
    /// Random.Range on ints excludes the upper bound, so SingleColor returns giftingColor on 0 to 7
    /// (80%) and Shitty returns shittyColor on 5 to 9 (50%). Otherwise both draw from
    /// availableColors, which may still return the same color. Random and HappyPassing fall to the
    /// default case.
    /// </summary>
    public GiftColor ChooseGift(GiftColor[] availableColors, GiftColor shittyColor, GiftColor userPreferredColor)
    {
        switch (giftingBehaviour)
        {
            case GiftingBehaviour.SingleColor:
                if (Random.Range(0, 10) < 8)
                {
                    return giftingColor;
                }

                return RandomGiftColor(availableColors);
            
            case GiftingBehaviour.UserPreferredColor:
                return userPreferredColor;
                
            case GiftingBehaviour.Shitty:
                if (Random.Range(0, 10) >= 5)
                {
                    return shittyColor;
                }
                
                return RandomGiftColor(availableColors);
                
            default:
                return RandomGiftColor(availableColors);
        }
    }

    public GiftColor RandomGiftColor(GiftColor[] availableColors)
    {
        return Utils.Random(availableColors);
    }

    public void OnMouseEnter()
    {
        if (!locked)
        {
            _tooltip.text = PrettyLikes();
        }
    }

    /// <summary>
    /// Alternates colors per character of the object's name, starting with preferredColors[1].
    /// Example: "Bo" puts B in entry 1's main color and o in entry 0's.
    /// </summary>
    public string PrettyName()
    {
        var characters = name.ToCharArray();
        var nameString = new StringBuilder();

        bool colored = false;
        
        foreach (var c in characters)
        {
            nameString.Append("<color='#");
            nameString.Append(colored ? ColorUtility.ToHtmlStringRGB(preferredColors[0].color) : ColorUtility.ToHtmlStringRGB(preferredColors[1].color));
            nameString.Append("'>");
            nameString.Append(c);
            nameString.Append("</color>");
            colored = !colored;
        }

        return nameString.ToString();
    }

    /// <summary>
    /// Example result: the name, then " likes\n", then two color names written in their secondary
    /// colors and joined by " and ". Equal entries give " likes only\n" with one name followed by "
    /// things".
    /// </summary>
    public string PrettyLikes()
    {
        var likeString = new StringBuilder();

        likeString.Append("<color='white'>");
        likeString.Append(PrettyName());
        likeString.Append("</color>");
        if (preferredColors[0] != preferredColors[1])
        {
            likeString.Append(" likes\n");   
        }
        else
        {
            likeString.Append(" likes only\n");
        }

        likeString.Append("<color='#");
        likeString.Append(ColorUtility.ToHtmlStringRGB(preferredColors[0].secondaryColor));
        likeString.Append("'>");
        likeString.Append(preferredColors[0].text);
        likeString.Append("</color>");
        if (preferredColors[0] != preferredColors[1])
        {
            likeString.Append(" and ");
            likeString.Append("<color='#");
            likeString.Append(ColorUtility.ToHtmlStringRGB(preferredColors[1].secondaryColor));
            likeString.Append("'>");
            likeString.Append(preferredColors[1].text);
            likeString.Append("</color>");
        }
        else
        {
            likeString.Append(" things");
        }

        return likeString.ToString();
    }

    public enum GiftingBehaviour
    {
        Random, SingleColor, UserPreferredColor, Shitty, HappyPassing
    };
}
