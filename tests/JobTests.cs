/*
 * Runs the game's scene through the Play helpers and checks each job from start to end: Space
 * stepping through a year, animator states, timed and clicked continues, dragging gifts onto
 * guests, tooltips, looks, quotes, sounds, the wheel and the material cache. Each test builds its
 * own scene through Start or Giving, so the seed and the starting objects match from run to run.
 * Capture redirects the console to a writer, so played sounds and logged exceptions can be matched
 * as text.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.PostProcessing;
using Xunit;
using static Play;
using State = GameController.GameState;

/// <summary>
/// One test for each job of the game, run from the example's scene and commands.
/// </summary>
public class JobTests
{
    /// <summary>
    /// Read once from the clock. Titles and quotes are expected to build their text from it, so the
    /// expected strings use Year rather than a fixed number.
    /// </summary>
    static readonly int Year = DateTime.Now.Year;

    [Fact]
    public void SpacePlaysTheFirstYear()
    {
        // Start seeds the random generator with 1 and waits one second, so the friends and gifts
        // come out the same on every run.
        Scene scene = Start();
        // Captured before the first Space, so every sound of the whole year lands in one writer
        // and can be checked further down.
        var output = Capture();
        // After the first Space there are two friends and a pile of four gifts, matching the four
        // marks under "Gifts from last year".
        scene.Do("space");
        Assert.Equal(2, All<Person>().Length);
        Assert.Equal(4, scene.pile.GetComponentsInChildren<Gift>().Length);

        scene.Do("space");
        // Compared after Scene.Plain. Both friends are expected in one 10:30 group, joined by ", "
        // in the order All returns them.
        string itinerary = Scene.Plain(scene.itinerary.text);
        Assert.StartsWith("You have 2 'friends.'", itinerary);
        Assert.Contains("10:30 " + string.Join(", ", All<Person>().Select(p => p.name)) + "\n", itinerary);
        Assert.EndsWith("Gifts from last year:\n# # # # ", itinerary);

        // The third Space brings both guests in, with a greeting taken from GREETINGS and the bell
        // sound.
        scene.Do("space");
        Assert.Equal(2, Guests(scene).Length);
        Assert.Contains(scene.tooltip.text, GameController.GREETINGS);
        Assert.Contains("sound: bell", output.ToString());

        // The fourth Space has the guests hand over their gifts: the pile grows from four to six,
        // and no guest is left holding one.
        scene.Do("space");
        Assert.Equal(6, scene.pile.GetComponentsInChildren<Gift>().Length);
        Assert.All(Guests(scene), p => Assert.False(p.HasGift()));

        // The fifth Space unlocks every gift in the pile.
        scene.Do("space");
        Assert.All(scene.pile.GetComponentsInChildren<Gift>(), g => Assert.False(g.locked));

        // The sixth Space sends the guests off with the feet sound. The seventh ends the year with
        // the rack empty and the title from EVALUATION_TITLES[3].
        scene.Do("space");
        Assert.Contains("sound: feet", output.ToString());
        scene.Do("space");
        Assert.Equal(State.EndOfYear, scene.controller.currentState);
        Assert.Empty(Guests(scene));
        Assert.Equal(GameController.EVALUATION_TITLES[3], scene.evaluationTitle.text);
        Assert.Equal("HAPPY\n" + (Year + 1), scene.title.text);
        Assert.StartsWith("<color=lime>ANOTHER</color> year?", scene.quote.text);
        Assert.Contains("sound: scram", output.ToString());
    }

    [Fact]
    public void YearEndedBySpaceCountsOneYearAndTheLimitEndsTheGame()
    {
        // Giving leaves year 0 in GivingGifts. Three Spaces from there are expected to pass the
        // year's end, land in StartOfYear with currentYear 1, and already show Year + 1.
        Scene scene = Giving();
        scene.Do("space");
        scene.Do("space");
        scene.Do("space");
        Assert.Equal(State.StartOfYear, scene.controller.currentState);
        Assert.Equal(1, scene.controller.currentYear);
        Assert.Equal("HAPPY\n" + (Year + 1), scene.title.text);

        // The next year's groups each come, give and leave by Space before the year ends.
        var output = Capture();
        scene.Do("space");
        // Counts the itinerary lines that start with "1", which are the time slots such as 10:30
        // and 11:00, to get the number of guest groups.
        int groups = Scene.Plain(scene.itinerary.text).Split('\n').Count(line => line.StartsWith("1"));
        Assert.True(groups > 1);
        // The loop is inclusive, so it presses Space groups * 4 + 1 times; for example, 3 groups
        // give 13 presses to bring every group in, through giving and out, and then close the
        // year.
        for (int i = 0; i <= groups * 4; i++)
        {
            scene.Do("space");
        }
        Assert.Equal(State.EndOfYear, scene.controller.currentState);
        // Any exception text written to the console during that run would fail here.
        Assert.DoesNotContain("Exception", output.ToString());

        scene = Giving();
        // Starting one year short of MAX_YEARS, two Spaces reach the limit. The third ends the
        // game instead of starting another year.
        scene.controller.currentYear = GameController.MAX_YEARS - 1;
        scene.Do("space");
        scene.Do("space");
        Assert.Equal(GameController.MAX_YEARS, scene.controller.currentYear);
        scene.Do("space");
        Assert.Equal(State.GameOver, scene.controller.currentState);
    }

    [Fact]
    public void AnimatorStatesRunTheYears()
    {
        Scene scene = Start();
        // Each state is then entered directly. After every step no Continue trigger may be set, so
        // entering a state alone never advances the animator.
        scene.Do("wait 6");
        foreach (string state in new[] { "StartOfYear", "Itinerary", "NextGuests", "wait 6", "ShowingGifts", "ReceivingGifts", "wait 6", "GivingGifts" })
        {
            scene.Do(state.StartsWith("wait") ? state : "enter " + state);
            Assert.DoesNotContain("Continue", scene.animator.triggers);
        }
        Person[] guests = Guests(scene);
        // The gift in slot 4, named own here, is dragged to the first guest, and that guest's
        // happiness is expected to be 0.
        Gift own = PileGift(scene, 4);
        Drag(scene, own, guests[0]);
        Assert.Equal(0f, guests[0].happiness);

        // Passing through GuestsLeave into NextGuests deactivates the guest and destroys the held
        // gift, which makes the Unity object test false. It also clears Success and rates the
        // round with EVALUATION_TITLES[1].
        scene.Do("enter GuestsLeave");
        scene.Do("enter NextGuests");
        Assert.False(guests[0].gameObject.activeSelf);
        Assert.False(own);
        Assert.False(scene.animator.GetBool("Success"));
        Assert.Equal(GameController.EVALUATION_TITLES[1], scene.evaluationTitle.text);

        // Entering EndOfYear counts year 1. The next itinerary again lists two friends, but not
        // the guest who got their own gift back.
        scene.Do("enter EndOfYear");
        Assert.Equal(1, scene.controller.currentYear);
        scene.Do("enter StartOfYear");
        scene.Do("enter Itinerary");
        Assert.StartsWith("You have 2 'friends.'", scene.itinerary.text);
        Assert.DoesNotContain(guests[0].name, Scene.Plain(scene.itinerary.text));

        // Going from GameOver to Start resets the year to 0, removes every gift and sets Success
        // again.
        scene.Do("enter GameOver");
        scene.Do("enter Start");
        Assert.Equal(0, scene.controller.currentYear);
        Assert.Empty(All<Gift>());
        Assert.True(scene.animator.GetBool("Success"));
    }

    [Fact]
    public void ClicksAndThePanGoOn()
    {
        Scene scene = Start();
        // Together with Start's one second, five seconds pass without Continue, and the sixth
        // second sets it.
        scene.Do("wait 4");
        Assert.Empty(scene.animator.triggers);
        scene.Do("wait 1");
        Assert.Contains("Continue", scene.animator.triggers);

        scene.Do("enter Itinerary");
        // In Itinerary a click straight away is ignored. After four more seconds the press alone
        // sets Continue, before any release.
        scene.Do("press 0 0");
        scene.Do("release");
        Assert.Empty(scene.animator.triggers);
        scene.Do("wait 4");
        scene.Do("press 0 0");
        Assert.Contains("Continue", scene.animator.triggers);

        scene.Do("release");
        // In EndOfYear a press sets Continue at once, with no wait.
        scene.Do("enter EndOfYear");
        scene.Do("press 0 0");
        Assert.Contains("Continue", scene.animator.triggers);
    }

    [Fact]
    public void GiftsAreGivenByDragging()
    {
        Scene scene = Giving();
        Person[] guests = Guests(scene);
        var output = Capture();
        // Dropped where no guest stands, the gift stays at the release point (3, -1) and goes back
        // to Idle.
        Gift dropped = PileGift(scene, 0);
        scene.Do("press " + At(dropped.transform.position));
        scene.Do("move 3 -1");
        scene.Do("release");
        Assert.True(dropped.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Idle"));
        Assert.Equal("(3.00, -1.00, 0.00)", dropped.transform.position.ToString());

        // The gift in slot 5 is expected to match the first guest's liking. Happiness goes to 1,
        // the gift is held in Hold, and no Continue is set while the second guest still waits.
        // After eight seconds the gift sits at the guest's giftHolder and is Idle again.
        Gift liked = PileGift(scene, 5);
        Drag(scene, liked, guests[0]);
        Assert.Equal(1f, guests[0].happiness);
        Assert.Equal(liked.gameObject, guests[0].currentGift);
        Assert.StartsWith("Sweet!", scene.tooltip.text);
        Assert.True(liked.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Hold"));
        Assert.DoesNotContain("Continue", scene.animator.triggers);
        scene.Do("wait 8");
        Assert.Equal(Child(guests[0].gameObject, "giftHolder").position.ToString(), liked.transform.position.ToString());
        Assert.True(liked.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Idle"));

        // Picks, from slots 1 to 3, the first gift not in the second guest's first preferred
        // colour. That gift gives happiness 0.2 and "Oh... well...", and with both guests served
        // Continue is set.
        Gift other = Enumerable.Range(1, 3).Select(i => PileGift(scene, i)).First(g => g.color != guests[1].preferredColors[0]);
        Drag(scene, other, guests[1]);
        Assert.Equal(0.2f, guests[1].happiness, 5);
        Assert.Equal("Oh... well...", scene.tooltip.text);
        Assert.Contains("Continue", scene.animator.triggers);
        Assert.Contains("sound: cheer", output.ToString());
        Assert.Contains("sound: meh", output.ToString());
    }

    [Fact]
    public void HoveringShowsTooltips()
    {
        Scene scene = Start();
        // Before the giving state, hovering a gift shows nothing. A null tooltip text counts as
        // empty through the ??.
        scene.Do("space");
        scene.Do("move " + At(All<Gift>()[0].transform.position));
        Assert.Equal("", scene.tooltip.text ?? "");

        scene = Giving();
        Gift gift = PileGift(scene, 0);
        scene.Do("move " + At(gift.transform.position));
        Assert.Equal("This is a \n" + gift.color.text + " gift", Scene.Plain(scene.tooltip.text));

        Person guest = Guests(scene)[0];
        scene.Do("move " + At(guest.transform.position));
        // A guest whose two preferred colours match says "likes only". After the second colour is
        // set to shittyColor, the text reads "likes X and brown".
        Assert.Equal(guest.name + " likes only\n" + guest.preferredColors[0].text + " things", Scene.Plain(scene.tooltip.text));
        guest.preferredColors[1] = scene.controller.shittyColor;
        // The pointer moves away and back, so the hover starts again on the changed guest.
        scene.Do("move 3 -1");
        scene.Do("move " + At(guest.transform.position));
        Assert.Equal(guest.name + " likes\n" + guest.preferredColors[0].text + " and brown", Scene.Plain(scene.tooltip.text));
    }

    [Fact]
    public void LooksFollowTheGuestsAndGifts()
    {
        Scene scene = Start();
        GameObject friend = scene.controller.CreateNewPerson();
        Person person = friend.GetComponent<Person>();
        person.giftingBehaviour = Person.GiftingBehaviour.SingleColor;
        GameObject giftObject = UnityEngine.Object.Instantiate(scene.controller.giftPrefab, null, false);
        Gift gift = giftObject.GetComponent<Gift>();
        gift.color = scene.controller.giftColors[2];
        // One second lets the looks be applied: body from the first preferred colour, sweater from
        // the second one's secondary colour, scarf from the gifting colour.
        scene.Do("wait 1");

        Color Tint(string part) => Child(friend, part).GetComponent<SpriteRenderer>().color;
        Assert.Equal(person.preferredColors[0].color, Tint("Body"));
        Assert.Equal(person.preferredColors[1].secondaryColor, Tint("Sweater"));
        Assert.Equal(person.giftingColor.color, Tint("Scarf"));
        // Hair and head tints must come from the random lists on the prefab's children. Once
        // applied, the RandomSprite and SkinColorizer components are gone from the friend.
        Assert.Contains(Tint("Hair"), Child(scene.controller.friendPrefab, "Hair").GetComponent<PersonColorScheme>().random);
        Assert.Contains(Tint("Head"), Child(scene.controller.friendPrefab, "Head").GetComponent<SkinColorizer>().random);
        Assert.Contains(Child(friend, "Hair").GetComponent<SpriteRenderer>().sprite.name, new[] { "curls", "bun" });
        Assert.Null(friend.GetComponentInChildren<RandomSprite>());
        Assert.Null(friend.GetComponentInChildren<SkinColorizer>());

        Sprite Face() => Child(friend, "Face").GetComponent<SpriteRenderer>().sprite;
        // The face is meh at the starting happiness and turns sad after happiness is set to 0.2
        // and one second passes.
        Assert.Equal("meh", Face().name);
        person.happiness = 0.2f;
        scene.Do("wait 1");
        Assert.Equal("sad", Face().name);

        Color Part(GameObject g, string part) => Child(g, part).GetComponent<SpriteRenderer>().color;
        Assert.Equal(gift.color.color, Part(giftObject, "Base"));
        Assert.Equal(gift.color.secondaryColor, Part(giftObject, "Secondary"));
        Assert.Null(giftObject.GetComponentInChildren<GiftColorScheme>());

        GameObject twin = UnityEngine.Object.Instantiate(giftObject, null, false);
        // A copied gift's Appearance equals the original's. Turning one Base renderer white breaks
        // the equality, so Equals follows the renderers' colours.
        Assert.True(giftObject.GetComponent<Appearance>().Equals(twin.GetComponent<Appearance>()));
        Child(twin, "Base").GetComponent<SpriteRenderer>().color = Color.white;
        Assert.False(giftObject.GetComponent<Appearance>().Equals(twin.GetComponent<Appearance>()));

        scene = Giving();
        Gift raised = PileGift(scene, 0);
        // Pressing a gift raises all its sorting orders above the highest of the gift in slot 1,
        // yet their last digits stay 0, 1, 2; for instance, 20, 21 and 22 above a neighbour's 2.
        int others = PileGift(scene, 1).GetComponentsInChildren<SpriteRenderer>().Max(r => r.sortingOrder);
        scene.Do("press " + At(raised.transform.position));
        int[] orders = raised.GetComponentsInChildren<SpriteRenderer>().Select(r => r.sortingOrder).ToArray();
        Assert.True(orders.Min() > others);
        Assert.Equal(new[] { 0, 1, 2 }, orders.Select(o => o % 10));
    }

    [Fact]
    public void QuotesChangeWithTheYears()
    {
        Scene scene = Start();
        RandomQuote quote = scene.quote.GetComponent<RandomQuote>();
        // The quote starts on the "more" line, switches to the ANOTHER line at EndOfYear, and Next
        // moves to the rule quote built from Year + 1 and Year.
        Assert.StartsWith("The <color=lime>more</color>", scene.quote.text);
        scene.Do("enter EndOfYear");
        Assert.StartsWith("<color=lime>ANOTHER</color>", scene.quote.text);
        quote.Next();
        Assert.Equal($"1st Rule of <color=lime>{Year + 1}</color>:\nNever talk about <color=orange>{Year}</color>", scene.quote.text);

        // Twenty draws in a row must each differ from the quote shown before them.
        for (int i = 0; i < 20; i++)
        {
            string before = scene.quote.text;
            quote.Random();
            Assert.NotEqual(before, scene.quote.text);
        }

        // Year cancels out of this value, so the expected quote is fixed however the clock reads.
        scene.controller.currentYear = 2039 - Year;
        quote.Random();
        Assert.Equal("1st Rule of <color=lime>1971</color>:\nNever talk about <color=orange>2038</color>", scene.quote.text);
    }

    [Fact]
    public void SoundsPlayInFrontOfTheCamera()
    {
        Sounds sounds = Start().controller.sounds;
        var output = Capture();
        // Each Play method prints one "sound:" line at (0.00, 0.00, -5.00), in call order, for
        // nine lines in all.
        foreach (Action play in new Action[] { sounds.PlayBell, sounds.PlayScram, sounds.PlayCheer, sounds.PlayMeh, sounds.PlayBuh, sounds.PlayFall, sounds.PlayFeet, sounds.PlayFireworks, sounds.PlayJingle })
        {
            play();
        }
        Assert.Equal("bell scram cheer meh buh fall feet fireworks jingle".Split(' ').Select(c => "sound: " + c + " at (0.00, 0.00, -5.00)"),
            output.ToString().Split('\n', StringSplitOptions.RemoveEmptyEntries));
    }

    [Fact]
    public void ArrowsSpinTheWheel()
    {
        Scene scene = Start();
        float Motion() => scene.wheel.material.GetFloat(Shader.PropertyToID("_MotionAmount"));
        // One up gives a motion amount of 0.2, and a second gives only 0.25. Three downs after
        // that end at -0.2.
        scene.Do("up");
        Assert.Equal(0.2f, Motion(), 5);
        scene.Do("up");
        Assert.Equal(0.25f, Motion(), 5);
        foreach (string command in new[] { "down", "down", "down" })
        {
            scene.Do(command);
        }
        Assert.Equal(-0.2f, Motion(), 5);
    }

    [Fact]
    public void MaterialFactoryCachesOneMaterialAShader()
    {
        // Reset clears the shared objects, so only the shader made on the next line can be found.
        // That shader is created only to be looked up by name.
        Engine.Reset();
        new Shader("Hidden/Post FX/Bloom");
        var factory = new MaterialFactory();
        // Each shader name gets one cached material, named from the shader's last segment. An
        // unknown name throws ArgumentException with the name in its message.
        Material bloom = factory.Get("Hidden/Post FX/Bloom");
        Assert.Same(bloom, factory.Get("Hidden/Post FX/Bloom"));
        Assert.Equal("PostFX - Bloom", bloom.name);
        Assert.Equal("Shader not found (Nothing)", Assert.Throws<ArgumentException>(() => factory.Get("Nothing")).Message);

        // Dispose destroys the cached material, so it tests false, and the next Get builds a new
        // one.
        factory.Dispose();
        Assert.False(bloom);
        Material again = factory.Get("Hidden/Post FX/Bloom");
        Assert.True(again);
        Assert.NotSame(bloom, again);
    }
}
