/*
 * Runs a holiday-party game loop as a state machine where each state has a Prepare method that
 * sets up the scene and an Exit method that tears it down. NextGameState calls the old state's
 * Exit, picks the successor and lets HandleGameState run the new Prepare. Across a year, friends
 * are split into an itinerary of groups; each group arrives, drops its gifts on the player's pile,
 * is handed gifts back through OnGiftReceived, and leaves. Shared lists track every active friend,
 * the group on screen and the gifts the player holds. At year end friends at zero happiness are
 * dropped, EvaluateYear's grade sets how many newcomers join next year, and the game ends at
 * MAX_YEARS or with no friends left.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class GameController : MonoBehaviour
{

    /// <summary>
    /// Space follows this order: Start, StartOfYear, Itinerary, NextGuests, ReceivingGifts,
    /// GivingGifts, GuestsLeave, then back to NextGuests until the itinerary is used up, then
    /// EndOfYear. ShowingGifts is only entered through SwitchToGameState.
    /// </summary>
    public enum GameState
    {
        Start,
        StartOfYear,
        Itinerary,
        NextGuests,
        ReceivingGifts,
        GivingGifts,
        GuestsLeave,
        EndOfYear,
        GameOver,
        ShowingGifts,
    }

    /// <summary>
    /// Final year count: NextGameState moves to GameOver when currentYear equals it after a year
    /// ends.
    /// </summary>
    public static int MAX_YEARS = 10;

    /// <summary>
    /// Pool for GetRandomName; its twenty entries are handed out without repeats until all are
    /// used, then the pool refills.
    /// </summary>
    public static string[] NAMES = {
        "Stu", "Moe", "Bob", "Demi", "Ben", "Tom", "Mike", "John", "Joey", "Kim", "Flip", "Fred", "Ralf", "Robb", "Rick", "Morty", "Jim", "Tim", "Karl", "Pete"
    };

    /// <summary>
    /// Indexed by the grade EvaluateYear computes (0 to 4), in step with EVALUATION_DETAILS; both
    /// arrays must keep five entries in the same order.
    /// </summary>
    public static string[] EVALUATION_TITLES = {
        "<color=red>Oh Dear</color>",
        "<color=orange>Poor</color>",
        "<color=yellow>Not Bad</color>",
        "<color=lime>Excellent</color>",
        "<color=cyan>You Win</color>"
    };

    public static string[] EVALUATION_DETAILS = {
        // terrible
        "Everyone left in\na mood, dumping gifts\nin the trash" +
                "\n\nGame\nOver",
        // bad
        "A good time was had\nby some, though a\n few left, disappointed" +
                "\n\na few shall not return\nnext year",
        // ok
        "Everyone left in a\nhurry, looking\nforward to next year" +
                "\n\nand you did not\nneed to buy gifts",
        // good
        "You made all your\nfriends perfectly\nhappy this year" +
                "\n\nand they did not\nsuspect a thing",
        // great
        "Your christmas\ncelebrations have\nbecome legendary" +
                "\n\nyou may keep\nprocrastinating"
    };

    /// <summary>
    /// One entry is picked at random for the tooltip each time a group arrives.
    /// </summary>
    public static string[] GREETINGS = {
        "you're here already?",
        "wow, nice gifts!",
        "they won't stop coming!",
        "hello and welcome!",
        "happy holidays!",
        "you look terriffic!",
        "how have you been?",
        "the more, the merrier!",
    };

    /// <summary>
    /// Newcomers created at the start of each year after the first; starts at 1 and is reset by
    /// EvaluateYear from the year's grade.
    /// </summary>
    int numFriendsToAdd = 1;

    public GameState currentState = GameState.Start;

    public int currentYear = 0;

    List<string> availableNames;

    public GiftPile giftPile;
    public GuestRack guestRack;

    /// <summary>
    /// Parent under which new friends and gifts are created; Start falls back to a scene object
    /// named Nirvana.
    /// </summary>
    public Transform nirvana;

    public TextMesh newYearTitleTextMesh;

    public TextMesh evaluationTitle;
    public TextMesh evaluationDetail;


    /// <summary>
    /// Palette for every random color pick; shittyColor is passed separately to Person.ChooseGift.
    /// </summary>
    public GiftColor[] giftColors;
    public GiftColor shittyColor;

    public GameObject friendPrefab;
    public GameObject giftPrefab;

    public TextMesh itineraryTextMesh;

    public Sounds sounds;

    /// <summary>
    /// Every friend still in the game across years; friends who finish a visit are deactivated but
    /// stay here.
    /// </summary>
    List<GameObject> activeFriends = new List<GameObject>();

    /// <summary>
    /// Groups of friends for the current year, built by PrepareItinerary; currentItineraryIndex
    /// points at the next group to arrive.
    /// </summary>
    List<List<GameObject>> itinerary = new List<List<GameObject>>();
    int currentItineraryIndex;

    /// <summary>
    /// The group currently visiting; filled by PrepareNextGuests and emptied in ExitGuestsLeave.
    /// </summary>
    List<GameObject> visitFriends = new List<GameObject>();

    /// <summary>
    /// Gifts on the player's pile, added by AddGiftToPile and removed in OnGiftReceived when handed
    /// to a guest.
    /// </summary>
    List<GameObject> userGifts = new List<GameObject>();
    List<GameObject> incomingGifts = new List<GameObject>();

    TextMesh _tooltip;

    /// <summary>
    /// Written by EvaluateYear and read by PrepareEndOfYear; true when no friend's happiness
    /// dropped this year.
    /// </summary>
    bool allImproved = true;

    // Use this for initialization
    void Start()
    {
        // Each unassigned reference is looked up in the scene by object name, and the tooltip by
        // tag, so those objects must exist when the scene loads.
        sounds = GetComponent<Sounds>();
        if (nirvana == null)
        {
            nirvana = GameObject.Find("Nirvana").transform;
        }
        if (nirvana == null)
        {
            nirvana = gameObject.transform;
        }
        if (newYearTitleTextMesh == null)
        {
            newYearTitleTextMesh = GameObject.Find("Happy").GetComponent<TextMesh>();
        }
        if (itineraryTextMesh == null)
        {
            itineraryTextMesh = GameObject.Find("Itinerary").GetComponent<TextMesh>();
        }

        if (evaluationTitle == null)
        {
            evaluationTitle = GameObject.Find("EvaluationTitle").GetComponent<TextMesh>();
        }
        if (evaluationDetail == null)
        {
            evaluationDetail = GameObject.Find("EvaluationDetail").GetComponent<TextMesh>();
        }
        _tooltip = GameObject.FindGameObjectWithTag("Tooltip").GetComponent<TextMesh>();
    }

    // Update is called once per frame
    void Update()
    {
        // Space is the only input that moves the game on; each press runs one transition.
        if (Input.GetKeyDown(KeyCode.Space))
        {
            NextGameState();
        }
    }

    /// <summary>
    /// Runs the Prepare method of currentState and drops its result; ShowingGifts has no case here,
    /// so it is prepared only through SwitchToGameState.
    /// </summary>
    public void HandleGameState()
    {
        switch (currentState)
        {
            case GameState.Start:
                PrepareStart();
                break;
            case GameState.StartOfYear:
                PrepareStartOfYear();
                break;
            case GameState.Itinerary:
                PrepareItinerary();
                break;
            case GameState.NextGuests:
                PrepareNextGuests();
                break;
            case GameState.ReceivingGifts:
                PrepareReceivingGifts();
                break;
            case GameState.GivingGifts:
                PrepareGivingGifts();
                break;
            case GameState.GuestsLeave:
                PrepareGuestsLeave();
                break;
            case GameState.EndOfYear:
                PrepareEndOfYear();
                break;
            case GameState.GameOver:
                PrepareGameOver();
                break;
        }
    }

    /// <summary>
    /// Jumps straight to a state: exits the current one, then prepares the target and returns that
    /// Prepare's result, the only path through which those results reach a caller.
    /// </summary>
    public bool SwitchToGameState(GameState state)
    {
        CleanupGameState(currentState);
        currentState = state;

        switch (state)
        {
            case GameState.Start:
                return PrepareStart();
            case GameState.StartOfYear:
                return PrepareStartOfYear();
            case GameState.Itinerary:
                return PrepareItinerary();
            case GameState.NextGuests:
                return PrepareNextGuests();
            case GameState.ReceivingGifts:
                return PrepareReceivingGifts();
            case GameState.GivingGifts:
                return PrepareGivingGifts();
            case GameState.GuestsLeave:
                return PrepareGuestsLeave();
            case GameState.EndOfYear:
                return PrepareEndOfYear();
            case GameState.GameOver:
                return PrepareGameOver();
            case GameState.ShowingGifts:
                return PrepareShowingGifts();
        }
        return true;
    }

    public void NextGameState()
    {
        NextGameState(currentState);
    }

    /// <summary>
    /// Start, GameOver and ShowingGifts have no exit step here.
    /// </summary>
    public void CleanupGameState(GameState state)
    {
        switch (state)
        {
            case GameState.Start:
                break;
            case GameState.StartOfYear:
                ExitStartOfYear();
                break;
            case GameState.Itinerary:
                ExitItinerary();
                break;
            case GameState.NextGuests:
                ExitNextGuests();
                break;
            case GameState.ReceivingGifts:
                ExitReceivingGifts();
                break;
            case GameState.GivingGifts:
                ExitGivingGifts();
                break;
            case GameState.GuestsLeave:
                ExitGuestsLeave();
                break;
            case GameState.EndOfYear:
                ExitEndOfYear();
                break;
            case GameState.GameOver:
                break;
        }
    }

    /// <summary>
    /// Exits the given state, stores its successor in currentState and prepares it via
    /// HandleGameState; StartOfYear through GuestsLeave advance in a fixed line, and GuestsLeave
    /// loops back to NextGuests until the itinerary is used up.
    /// </summary>
    public void NextGameState(GameState state)
    {

        switch (state)
        {

            case GameState.Start:
                currentState = GameState.StartOfYear;
                break;

            case GameState.StartOfYear:
                ExitStartOfYear();
                currentState = GameState.Itinerary;
                break;

            case GameState.Itinerary:
                ExitItinerary();
                currentState = GameState.NextGuests;
                break;

            case GameState.NextGuests:
                ExitNextGuests();
                currentState = GameState.ReceivingGifts;
                break;

            case GameState.ReceivingGifts:
                ExitReceivingGifts();
                currentState = GameState.GivingGifts;
                break;

            case GameState.GivingGifts:
                ExitGivingGifts();
                currentState = GameState.GuestsLeave;
                break;

            case GameState.GuestsLeave:
                ExitGuestsLeave();
                // The index was incremented when the last group arrived, so equality means every
                // group has visited; the year is graded here before EndOfYear is prepared.
                if (currentItineraryIndex == itinerary.Count) {
                    EvaluateYear();
                    currentState = GameState.EndOfYear;
                } else {
                    currentState = GameState.NextGuests;
                }
                break;

            case GameState.EndOfYear:
                ExitEndOfYear();
                // Compared for equality, so it relies on currentYear growing by exactly one per
                // year in PrepareEndOfYear.
                if (currentYear == MAX_YEARS) {
                    currentState = GameState.GameOver;
                } else if (activeFriends.Count == 0) {
                    currentState = GameState.GameOver;
                } else {
                    currentState = GameState.StartOfYear;
                }
                break;

            case GameState.GameOver:
                currentState = GameState.Start;
                break;

        }

        HandleGameState();
    }

    public int GetVisibleYear()
    {
        // Adds game years to the system clock's current year; the loop folds any result above 2038
        // back in steps of 68, so a sum two above the limit ends 66 below it.
        int year = System.DateTime.Now.Year + currentYear;

        while (year > 2038)
        {
            year -= 68;
        }

        return year;
    }

    public string GetYearString()
    {
        return GetVisibleYear().ToString();
    }

    bool PrepareStart()
    {
        // Wipes friends and gifts from any previous game and resets the year counter before
        // redrawing the title.
        DestroyAllObjects();

        currentState = GameState.Start;
        currentYear = 0;

        UpdateHappyNewYear();

        return true;
    }

    void UpdateHappyNewYear()
    {
        newYearTitleTextMesh.text = "HAPPY\n" + GetYearString();

        // Quotes advance only after the first year, so the opening screen keeps its initial
        // quotes.
        if (currentYear > 0)
        {
            UpdateAllQuoteObjects();
        }
    }

    bool PrepareStartOfYear()
    {
        switch (currentYear)
        {

            // The first year starts with the fixed two-friend pair and four gifts placed on the
            // pile without the drop animation.
            case 0:
                AddComplementaryPair();

                AddGiftToPile(CreateGift(GetRandomGiftColor()), false);
                AddGiftToPile(CreateGift(GetRandomGiftColor()), false);
                AddGiftToPile(CreateGift(GetRandomGiftColor()), false);
                AddGiftToPile(CreateGift(GetRandomGiftColor()), false);

                break;

            default:

                Debug.Log("Adding " + numFriendsToAdd + " friends");
                // Adds the newcomers set by last year's grade, then every active friend, old and
                // new, picks this year's gift from the palette, the fallback color and one random
                // color, and holds it until its visit.
                for (int i = 0; i < numFriendsToAdd; i++)
                {
                    activeFriends.Add(CreateNewPerson());
                }

                foreach (GameObject go in activeFriends)
                {
                    Person p = go.GetComponent<Person>();
  
                    GiftColor color = p.ChooseGift(giftColors, shittyColor, GetRandomGiftColor());

                    GameObject giftObject = CreateGift(color);
                    p.SetOwnGiftObject(giftObject);
                }
               

                break;
        }


        return true;
    }

    void ExitStartOfYear()
    {

    }


    /// <summary>
    /// Splits activeFriends, in list order, into consecutive groups and shuffles the group order by
    /// putting each one at the front or back at random.
    /// </summary>
    bool PrepareItinerary()
    {
        itinerary.Clear();

        int currentFriendIndex = 0;

        // Larger guest lists raise the smallest group size: over 30 friends gives 4, over 10 gives
        // 2, otherwise 1.
        int minSize = 1;
        int count = activeFriends.Count;

        if (count > 6 * 5) {
            minSize = 4;
        } else if (count > 4 * 5) {
            minSize = 2;
        } else if (count > 2*5) {
            minSize = 2;
        }

        while (currentFriendIndex < count) 
        {
            // Unity's integer Random.Range excludes its upper bound, so groups hold at most four;
            // with 7 friends and minSize 1 the first draw is 1 to 4, and the second Min keeps d
            // within the friends left.
            int d = Random.Range(minSize, Mathf.Min(count - currentFriendIndex, 5));
            d = Mathf.Min(d, activeFriends.Count - currentFriendIndex);

            // Year 0 has only the complementary pair, so it arrives as a single group of two.
            if (currentYear == 0)
            {
                d = 2;
            }

            List<GameObject> guestGroup = new List<GameObject>(d);
            for (int j = 0; j < d; j++)
            {
                guestGroup.Add(activeFriends[currentFriendIndex + j]);
            }
            currentFriendIndex += d;

            // Range(0, 10) yields 0 to 9, so each group goes to the end or the front with even
            // odds.
            if (Random.Range(0, 10) < 5)
            {
                itinerary.Add(guestGroup);
            }
            else
            {
                itinerary.Insert(0, guestGroup);
            }

        }

        // Restarts the visit sequence at the first group before the itinerary text is built.
        currentItineraryIndex = 0;

        visitFriends.AddRange(activeFriends);

        itineraryTextMesh.text = PrettyItinerary();

        return true;
    }

    void ExitItinerary()
    {

    }

    /// <summary>
    /// Returns false once every group has visited, grading the year instead of admitting anyone.
    /// </summary>
    bool PrepareNextGuests()
    {
        if (currentItineraryIndex >= itinerary.Count)
        {
            EvaluateYear();

            return false;
        }

        guestRack.Clear();

        incomingGifts.Clear();
        visitFriends.Clear();

        // Post-increment: the index now points past the arriving group, which the GuestsLeave
        // check relies on.
        visitFriends.AddRange(itinerary[currentItineraryIndex++]);

        foreach (GameObject go in visitFriends)
        {
            // Visitors are reactivated here because ExitGuestsLeave deactivates them after each
            // visit.
            go.SetActive(true);

            Gift gift = go.GetComponentInChildren<Gift>();

            // Held gifts and the visitors themselves are locked while they walk in, and so are the
            // player's gifts below.
            if (gift != null)
            {
                gift.locked = true;
            }

            guestRack.AddGuest(go);

            Animator anim = go.GetComponent<Animator>();
            anim.SetTrigger("Walk");

            Person p = go.GetComponent<Person>();
            p.locked = true;

        }

        foreach (GameObject go in userGifts)
        {
            go.GetComponent<Gift>().locked = true;
        }


        _tooltip.text = Utils.Random(GREETINGS);
        
        sounds.PlayBell();

        return true;
    }

    /// <summary>
    /// Grades the year from every active friend: allHappy stays true only when each one's happiness
    /// is at or below zero, someSad turns true when any is, and allImproved stays true when none
    /// has a negative deltaHappiness.
    /// </summary>
    void EvaluateYear()
    {
        bool allHappy = true;
        bool someSad = false;
        allImproved = true;

        foreach (GameObject go in activeFriends)
        {

            Person p = go.GetComponent<Person>();
            if (p.happiness <= 0f)
            {
                someSad = true;
            } else
            {
                allHappy = false;
            }

            if (p.deltaHappiness < 0f)
            {
                allImproved = false;
            }

        }

        // Checked in order: all improved with at least 12 friends gives 4, all improved gives 3,
        // everyone at or below zero gives 0, anyone at or below zero gives 1, otherwise 2. With no
        // friends allImproved stays true, so the grade is 3.
        int evaluation = 2;

        if (allImproved && activeFriends.Count >= 12)
        {
            evaluation = 4;
        } else
        if (allImproved) {
            evaluation = 3;
        } else
        if (allHappy)
        {
            evaluation = 0;
        } else
        if (someSad ) { 
            evaluation = 1;
        }


        evaluationTitle.text = EVALUATION_TITLES[evaluation];
        evaluationDetail.text = EVALUATION_DETAILS[evaluation];

        // Grades 1 and 2 add one newcomer next year, grade 3 adds two, and grades 0 and 4 add
        // none.
        switch (evaluation)
        {
            case 1:
                numFriendsToAdd = 1;
                break;
            case 2:
                numFriendsToAdd = 1;
                break;
            case 3:
                numFriendsToAdd = 2;
                break;
            default:
                numFriendsToAdd = 0;
                break;
        }
    }

    void UpdateAllQuotes()
    {
    }

    void ExitNextGuests()
    {

    }

    void ExitShowingGifts()
    {

    }

    /// <summary>
    /// Switches every visitor to the Idle animation; reached only through SwitchToGameState.
    /// </summary>
    bool PrepareShowingGifts()
    {

        foreach (GameObject go in visitFriends)
        {
            Animator anim = go.GetComponent<Animator>();
            anim.SetTrigger("Idle");
        }

        return true;
    }


    bool PrepareReceivingGifts()
    {

        // Each visitor hands over the gift it carried: it is detached, locked and dropped onto the
        // player's pile, which also adds it to userGifts.
        sounds.PlayFall();

        foreach (GameObject go in visitFriends)
        {
            Person p = go.GetComponent<Person>();
            p.locked = true;
            GameObject giftObject = p.DetachGift();
            Gift gift = giftObject.GetComponent<Gift>();
            gift.locked = true;
            AddGiftToPile(giftObject);
        }

        return true;
    }

    void ExitReceivingGifts()
    {

    }

    /// <summary>
    /// Unlocks visitors and the player's gifts so gifts can be handed over; OnGiftReceived then
    /// reports each one.
    /// </summary>
    bool PrepareGivingGifts()
    {
        foreach (GameObject go in visitFriends)
        {
            Person p = go.GetComponent<Person>();
            p.locked = false;
        }

        foreach (GameObject go in userGifts)
        {
            Gift gift = go.GetComponent<Gift>();
            gift.locked = false;
        }
        return true;
    }

    void ExitGivingGifts()
    {

    }

    /// <summary>
    /// Reparents into the next pile slot keeping the world position; without animation the gift
    /// snaps to the slot's origin, otherwise the Drop trigger animates it. Either way it joins
    /// userGifts.
    /// </summary>
    public void AddGiftToPile(GameObject giftObject, bool animate = true)
    {
        Transform pile = GetNewGiftPilePosition();
        giftObject.transform.SetParent(pile, true);
        if (!animate)
        {
            giftObject.transform.localPosition = Vector3.zero;
        }
        else
        {
            Animator anim = giftObject.GetComponent<Animator>();
            anim.SetTrigger("Drop");
        }

        userGifts.Add(giftObject);
    }

    public Transform GetNewGiftPilePosition()
    {
        if (giftPile != null)
        {
            return giftPile.GetNextPileParent();
        }

        // With no pile assigned, gifts go under the topmost transform of this object's hierarchy.
        return transform.root;
    }

    /// <summary>
    /// Runs after a gift reaches a visitor. The round stays open while any visitor lacks a gift and
    /// the player still holds some; once the pile is empty, each giftless visitor loses 0.5
    /// happiness clamped to 0..1, so 0.8 becomes 0.3 and 0.3 becomes 0.
    /// </summary>
    public void OnGiftReceived(GameObject giftObject, GameObject friendObject)
    {
        bool over = true;

        // Removing first means the count below already excludes the gift just given.
        if (userGifts.Contains(giftObject))
        {
            userGifts.Remove(giftObject);
        }

        foreach (GameObject go in visitFriends)
        {
            Person person = go.GetComponent<Person>();
            if (!person.HasGift())
            {
                if (userGifts.Count > 0)
                {
                    over = false;
                }
                else
                {
                    person.happiness = Mathf.Clamp01(person.happiness - 0.5f);
                }
            }
        }

        // When no visitor can still be served, the controller's own Animator gets the Continue
        // trigger.
        if (over)
        {
            Animator anim = gameObject.GetComponent<Animator>();
            anim.SetTrigger("Continue");
        }
    }

    /// <summary>
    /// Visitors walk off locked, and the player's remaining gifts stay locked until the next group.
    /// </summary>
    bool PrepareGuestsLeave()
    {
        sounds.PlayFeet();

        foreach (GameObject go in visitFriends)
        {
            Animator anim = go.GetComponent<Animator>();
            anim.SetTrigger("Walk");
            Person p = go.GetComponent<Person>();
            p.locked = true;
        }

        foreach (GameObject go in userGifts)
        {
            go.GetComponent<Gift>().locked = true;
        }

        _tooltip.text = string.Empty;
        return true;
    }

    /// <summary>
    /// Each departing visitor's held gift is destroyed and the visitor is hidden rather than
    /// destroyed, so it can return in a later year's itinerary.
    /// </summary>
    void ExitGuestsLeave()
    {
        foreach (GameObject go in visitFriends)
        {
            Person p = go.GetComponent<Person>();
            GameObject giftObject = p.DetachGift();
            Destroy(giftObject);
            go.SetActive(false);
        }

        visitFriends.Clear();
    }

    /// <summary>
    /// Drops friends whose happiness is exactly zero from activeFriends, then advances the year and
    /// refreshes the title.
    /// </summary>
    bool PrepareEndOfYear()
    {
        List<GameObject> friendsToRemove = new List<GameObject>();

        foreach (GameObject go in activeFriends)
        {
            Person p = go.GetComponent<Person>();
            if (p.happiness == 0f)
            {
                friendsToRemove.Add(go);
            }
        }

        foreach (GameObject go in friendsToRemove)
        {
            activeFriends.Remove(go);
        }

        currentYear++;

        UpdateHappyNewYear();

        sounds.PlayScram();

        // False marks the run as over, with no friends left or at least 12 friends all improved;
        // HandleGameState ignores this result, so it only matters through SwitchToGameState.
        if (activeFriends.Count == 0)
        {
            return false;
        }

        if (activeFriends.Count >= 12 && allImproved)
        {
            return false;
        }

        return true;
    }

    void ExitEndOfYear()
    {

    }

    bool PrepareGameOver()
    {
        return true;
    }

    void DestroyAllObjects()
    {
        // Destroy all friends and gifts
        foreach (GameObject friend in activeFriends)
        {
            Destroy(friend);
        }

        foreach (GameObject gift in userGifts)
        {
            Destroy(gift);
        }

        activeFriends.Clear();
        // visitFriends only holds friends also in activeFriends, so clearing it without destroying
        // loses nothing.
        visitFriends.Clear();
        userGifts.Clear();
    }

    /// <summary>
    /// Picks without repeats from a pool that refills with all of NAMES once it empties, so the
    /// twenty-first friend can share a name.
    /// </summary>
    public string GetRandomName()
    {
        if (availableNames == null || availableNames.Count == 0)
        {
            availableNames = new List<string>(NAMES);
        }

        string chosenName = Utils.Random(availableNames);
        availableNames.Remove(chosenName);

        return chosenName;
    }

    public GiftColor GetRandomGiftColor()
    {
        return Utils.Random(giftColors);
    }

    public GameObject CreateNewPerson()
    {
        return CreateNewPerson(GetRandomGiftColor(), GetRandomGiftColor());
    }

    /// <summary>
    /// Creates a friend under nirvana with a random name, gifting behaviour and gifting color;
    /// setting the component's name renames its GameObject. The two preferred colors may coincide.
    /// </summary>
    public GameObject CreateNewPerson(GiftColor preferredColor1, GiftColor preferredColor2)
    {
        GameObject friend = Instantiate(friendPrefab, nirvana, false);
        Person personScript = friend.GetComponent<Person>();

        personScript.name = GetRandomName();

        personScript.giftingBehaviour = Utils.RandomEnumValue<Person.GiftingBehaviour>();

        personScript.preferredColors.Clear();
        personScript.preferredColors.Add(preferredColor1);
        personScript.preferredColors.Add(preferredColor2);

        personScript.giftingColor = GetRandomGiftColor();

        personScript.transform.parent = nirvana;
        
        return friend;
    }

    /// <summary>
    /// Builds the first year's pair so each can satisfy the other: person1 prefers color1 and holds
    /// a color2 gift, person2 the reverse, and each one's giftingColor is the other's preferred
    /// color.
    /// </summary>
    public void AddComplementaryPair()
    {
        GiftColor color1 = GetRandomGiftColor();
        GiftColor color2 = GetRandomGiftColor();

        // Redraws until the colors differ, so giftColors needs at least two distinct entries for
        // this loop to finish.
        while(color2 == color1) {
            color2 = GetRandomGiftColor();
        }

        GameObject friend1 = CreateNewPerson(color1, color1);
        GameObject friend2 = CreateNewPerson(color2, color2);

        Person person1 = friend1.GetComponent<Person>();
        Person person2 = friend2.GetComponent<Person>();

        person1.giftingBehaviour = person2.giftingBehaviour = Person.GiftingBehaviour.HappyPassing;
        person1.giftingColor = color2;
        person2.giftingColor = color1;

        activeFriends.Add(friend1);
        activeFriends.Add(friend2);

        GameObject giftObject = CreateGift(color1);
        person2.SetOwnGiftObject(giftObject);

        giftObject = CreateGift(color2);
        person1.SetOwnGiftObject(giftObject);
    }

    GameObject CreateGift()
    {
        return CreateGift(GetRandomGiftColor());
    }

    GameObject CreateGift(GiftColor color)
    {
        GameObject giftObject = Instantiate(giftPrefab, nirvana, false);
        Gift gift = giftObject.GetComponent<Gift>();
        gift.color = color;

        return giftObject;
    }

    /// <summary>
    /// Builds the rich-text itinerary board: a friend count, one line per group with a start time,
    /// and a colored mark for each gift on the pile.
    /// </summary>
    string PrettyItinerary()
    {
        StringBuilder itineraryText = new StringBuilder();
        int intTime = 20;

        itineraryText.Append("You have ");
        itineraryText.Append(activeFriends.Count);
        itineraryText.Append(" 'friends.'\n\n");

        itineraryText.Append("<color='#CCCCCC'>Coming today:</color>\n");
        foreach (var bunch in itinerary)
        {
            // Counts half hours: intTime / 2 gives the hour and parity the minutes, so groups
            // start at 10:30, then 11:00, 11:30 and so on.
            intTime++;
            if (intTime % 2 == 0)
            {
                itineraryText.Append(intTime / 2);
                itineraryText.Append(":00 ");
            } else
            {
                itineraryText.Append(intTime / 2);
                itineraryText.Append(":30 ");

            }
            foreach (var friend in bunch)
            {
                itineraryText.Append(friend.GetComponent<Person>().PrettyName());
                // IndexOf finds the first match; with distinct friends in a group this puts a
                // comma after every name but the last.
                if (bunch.IndexOf(friend) < bunch.Count - 1)
                {
                    itineraryText.Append(", ");
                }
            }
            itineraryText.Append("\n");
        }

        itineraryText.Append("\n");
        itineraryText.Append("<color='#CCCCCC'>Gifts from last year:</color>\n");
        foreach (var gift in userGifts)
        {
            // Each gift becomes a # tinted with its color as an RGB hex string.
            string color = ColorUtility.ToHtmlStringRGB(gift.GetComponent<Gift>().color.color);
            itineraryText.Append("<color='#");
            itineraryText.Append(color);
            itineraryText.Append("'># </color>");
        }

        return itineraryText.ToString();
        
    }

    void UpdateAllQuoteObjects()
    {
        // Advances every RandomQuote that FindObjectsOfType returns.
        RandomQuote[] all = FindObjectsOfType<RandomQuote>();
        foreach(RandomQuote quote in all)
        {
            quote.Next();
        }
    }
}
