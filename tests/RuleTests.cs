/*
 * Checks the single rules that the game's jobs depend on: how a guest's happiness reacts to a
 * received gift, when a round ends, how the year is rated, which friends leave at the year's end,
 * how gifts are chosen, how the itinerary groups friends, and how the pile, the rack and Utils
 * place and pick things. Most tests call the controller or a component directly on a scene from
 * Start or Giving, and compare the values it leaves behind.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static Play;
using State = GameController.GameState;

/// <summary>
/// The rules that the jobs rest on.
/// </summary>
public class RuleTests
{
    [Fact]
    public void ReceiveMakesHappySadOrAngryAndIgnoresAHeldGift()
    {
        Scene scene = Giving();
        Person[] guests = Guests(scene);
        Gift own = PileGift(scene, 4);
        guests[0].Receive(own);
        Assert.Equal((0f, -0.5f), (guests[0].happiness, guests[0].deltaHappiness));
        Assert.StartsWith("What? I literally", scene.tooltip.text);
        Assert.True(own.locked);

        Gift other = PileGift(scene, 0);
        guests[0].Receive(other);
        Assert.Equal(own.gameObject, guests[0].currentGift);
        Assert.False(other.locked);

        // A shittyColor gift takes 0.4 off: 0.9 becomes 0.5 with a delta of -0.4.
        other.color = scene.controller.shittyColor;
        guests[1].happiness = 0.9f;
        guests[1].Receive(other);
        Assert.Equal(0.5f, guests[1].happiness);
        Assert.Equal(-0.4f, guests[1].deltaHappiness, 5);

        // currentGift is cleared so the guest can receive again. A gift in the first preferred
        // colour sets both happiness and delta to 1 and is kept.
        guests[1].currentGift = null;
        Gift liked = PileGift(scene, 1);
        liked.color = guests[1].preferredColors[0];
        guests[1].Receive(liked);
        Assert.Equal((1f, 1f), (guests[1].happiness, guests[1].deltaHappiness));
        Assert.Equal(liked.gameObject, guests[1].currentGift);

        guests[1].currentGift = null;
        // A gift with no colour takes 1 down to 0.5 with a delta of -0.3 and is not kept as
        // currentGift.
        Gift blank = PileGift(scene, 2);
        blank.color = null;
        guests[1].Receive(blank);
        Assert.Equal((0.5f, -0.3f), (guests[1].happiness, guests[1].deltaHappiness));
        Assert.Null(guests[1].currentGift);
    }

    [Fact]
    public void GiftReceivedEndsTheRoundOrTakesHappinessWhenThePileIsEmpty()
    {
        Scene scene = Giving();
        Person[] guests = Guests(scene);
        Gift[] pile = scene.pile.GetComponentsInChildren<Gift>();
        guests[0].happiness = 0.7f;
        // While gifts remain in the pile, OnGiftReceived neither triggers Continue nor changes
        // happiness.
        foreach (Gift gift in pile.Skip(1))
        {
            scene.controller.OnGiftReceived(gift.gameObject, guests[0].gameObject);
        }
        Assert.Empty(scene.animator.triggers);
        Assert.Equal(0.7f, guests[0].happiness);

        // Passing the last gift ends the round with exactly one Continue and takes 0.5 from the
        // receiving guest, so 0.7 becomes 0.2. The other guest stays at 0.
        scene.controller.OnGiftReceived(pile[0].gameObject, guests[0].gameObject);
        Assert.Equal(new[] { "Continue" }, scene.animator.triggers);
        Assert.Equal(0.2f, guests[0].happiness, 5);
        Assert.Equal(0f, guests[1].happiness);
        // A further call takes 0.2 to 0, not below.
        scene.controller.OnGiftReceived(pile[0].gameObject, guests[0].gameObject);
        Assert.Equal(0f, guests[0].happiness);

        scene = Giving();
        guests = Guests(scene);
        // By dragging, Continue follows only after the second guest has been served.
        Drag(scene, PileGift(scene, 5), guests[0]);
        Assert.Empty(scene.animator.triggers);
        Drag(scene, PileGift(scene, 4), guests[1]);
        Assert.Equal(new[] { "Continue" }, scene.animator.triggers);
    }

    [Fact]
    public void EvaluateYearRatesTheYear()
    {
        Scene scene = Start();
        scene.controller.AddComplementaryPair();
        Person[] friends = All<Person>();
        string Rating()
        {
            // Switching to NextGuests returns false here, and the rating is read from
            // evaluationTitle.
            Assert.False(scene.controller.SwitchToGameState(State.NextGuests));
            return scene.evaluationTitle.text;
        }
        Assert.Contains("Excellent", Rating());
        // A single negative delta lowers Excellent to Not Bad, one friend at 0 gives Poor, and two
        // at 0 give Oh Dear with EVALUATION_DETAILS[0].
        friends[0].deltaHappiness = -0.1f;
        Assert.Contains("Not Bad", Rating());
        friends[0].happiness = 0f;
        Assert.Contains("Poor", Rating());
        friends[1].happiness = 0f;
        Assert.Contains("Oh Dear", Rating());
        Assert.Equal(GameController.EVALUATION_DETAILS[0], scene.evaluationDetail.text);

        // With the delta reset and five more pairs added, the rating becomes You Win.
        friends[0].deltaHappiness = 0f;
        for (int i = 0; i < 5; i++)
        {
            scene.controller.AddComplementaryPair();
        }
        Assert.Contains("You Win", Rating());
    }

    [Fact]
    public void EndOfYearRemovesFriendsAtZeroAndEndsWithNoneLeft()
    {
        Scene scene = Start();
        scene.controller.AddComplementaryPair();
        Person[] friends = All<Person>();
        // At EndOfYear a friend at exactly 0 is removed and one at 0.001 stays. The switch
        // succeeds, the year goes to 1, and the itinerary counts one friend.
        friends[0].happiness = 0f;
        friends[1].happiness = 0.001f;
        Assert.True(scene.controller.SwitchToGameState(State.EndOfYear));
        Assert.Equal(1, scene.controller.currentYear);
        scene.controller.SwitchToGameState(State.Itinerary);
        Assert.StartsWith("You have 1 'friends.'", scene.itinerary.text);

        friends[1].happiness = 0f;
        // With every friend at 0, the switch to EndOfYear returns false.
        Assert.False(scene.controller.SwitchToGameState(State.EndOfYear));

        scene = Start();
        for (int i = 0; i < 6; i++)
        {
            scene.controller.AddComplementaryPair();
        }
        // Six added pairs rated once at NextGuests also make EndOfYear return false.
        scene.controller.SwitchToGameState(State.NextGuests);
        Assert.False(scene.controller.SwitchToGameState(State.EndOfYear));
    }

    [Fact]
    public void ChooseGiftFollowsTheGivingBehaviour()
    {
        Scene scene = Start();
        Person person = scene.controller.CreateNewPerson().GetComponent<Person>();
        GiftColor[] colors = scene.controller.giftColors.Take(3).ToArray();
        GiftColor own = scene.controller.giftColors[3], shitty = scene.controller.shittyColor, user = ScriptableObject.CreateInstance<GiftColor>();
        person.giftingColor = own;
        int Count(Person.GiftingBehaviour behaviour, GiftColor wanted)
        {
            person.giftingBehaviour = behaviour;
            // Draws 1000 gifts for each behaviour. Any pick other than the wanted colour must come
            // from the three colours passed in.
            GiftColor[] chosen = Enumerable.Range(0, 1000).Select(_ => person.ChooseGift(colors, shitty, user)).ToArray();
            Assert.All(chosen.Where(c => c != wanted), c => Assert.Contains(c, colors));
            return chosen.Count(c => c == wanted);
        }
        // SingleColor picks its own colour about 80% of the time and Shitty about half the time.
        // UserPreferredColor always picks the user colour, while Random and HappyPassing never do.
        Assert.InRange(Count(Person.GiftingBehaviour.SingleColor, own), 750, 850);
        Assert.InRange(Count(Person.GiftingBehaviour.Shitty, shitty), 450, 550);
        Assert.Equal(1000, Count(Person.GiftingBehaviour.UserPreferredColor, user));
        Assert.Equal(0, Count(Person.GiftingBehaviour.Random, user));
        Assert.Equal(0, Count(Person.GiftingBehaviour.HappyPassing, user));
    }

    [Fact]
    public void ItineraryGroupsEveryFriendOnce()
    {
        Scene scene = Start();
        for (int i = 0; i < 6; i++)
        {
            scene.controller.AddComplementaryPair();
        }
        List<string>[] Groups()
        {
            scene.controller.SwitchToGameState(State.Itinerary);
            string[] lines = Scene.Plain(scene.itinerary.text).Split('\n');
            // Skips three header lines and reads group lines up to the first blank one. Line i
            // must start at 10 + (i + 1) / 2 o'clock, on :30 for even i and :00 for odd i; for
            // example, i = 0 gives 10:30, i = 1 gives 11:00 and i = 2 gives 11:30. Substring(6)
            // drops the time and its space.
            return lines.Skip(3).TakeWhile(l => l != "").Select((line, i) =>
            {
                Assert.StartsWith(10 + (i + 1) / 2 + ((i + 1) % 2 == 0 ? ":00 " : ":30 "), line);
                return line.Substring(6).Split(", ").ToList();
            }).ToArray();
        }
        // In year 0, six pairs give six groups of two.
        Assert.Equal(6, Groups().Length);
        Assert.All(Groups(), group => Assert.Equal(2, group.Count));

        // From year 1 on, each of twenty draws must list every friend exactly once, in groups of
        // one to four, with at most one group of one.
        scene.controller.currentYear = 1;
        for (int i = 0; i < 20; i++)
        {
            List<string>[] groups = Groups();
            Assert.Equal(All<Person>().Select(p => p.name).OrderBy(n => n), groups.SelectMany(g => g).OrderBy(n => n));
            Assert.All(groups, group => Assert.InRange(group.Count, 1, 4));
            Assert.True(groups.Count(g => g.Count == 1) <= 1);
        }
    }

    [Fact]
    public void GiftPileTakesTheFirstEmptySlotElseTheLeastFull()
    {
        new Scene();
        GiftPile pile = new GameObject("Pile").AddComponent<GiftPile>();
        pile.giftDefaultPositions = new Transform[0];
        // With no slots, the pile's own transform is the parent.
        Assert.Same(pile.transform, pile.GetNextPileParent());

        pile.giftDefaultPositions = Enumerable.Range(0, 3).Select(_ => new GameObject().transform).ToArray();
        void Fill(int slot, int count)
        {
            for (int i = 0; i < count; i++)
            {
                new GameObject().transform.parent = pile.giftDefaultPositions[slot];
            }
        }
        // The first empty slot wins. With slot counts 2, 1, 1 the first least full slot, slot 1,
        // wins the tie. After slot 1 rises to 3, slot 2 is chosen.
        Fill(0, 2);
        Assert.Same(pile.giftDefaultPositions[1], pile.GetNextPileParent());
        Fill(1, 1);
        Fill(2, 1);
        Assert.Same(pile.giftDefaultPositions[1], pile.GetNextPileParent());
        Fill(1, 2);
        Assert.Same(pile.giftDefaultPositions[2], pile.GetNextPileParent());
    }

    [Fact]
    public void GuestRackLaysGuestsOutInACentredRow()
    {
        new Scene();
        GuestRack rack = new GameObject("Rack").AddComponent<GuestRack>();
        rack.transform.position = new Vector3(5f, 1f, 0f);
        GameObject Guest(float width)
        {
            var guest = new GameObject();
            guest.AddComponent<SpriteRenderer>().sprite = new Sprite("body", width, 1f);
            rack.AddGuest(guest);
            return guest;
        }
        // With the rack at x = 5, a lone guest of width 1 sits at 4.5. Adding one of width 2 moves
        // the first to 3.4 and puts the second at 4.6.
        GameObject first = Guest(1f);
        Assert.Equal("(4.50, 1.00, 0.00)", first.transform.position.ToString());
        GameObject second = Guest(2f);
        Assert.Equal("(3.40, 1.00, 0.00)", first.transform.position.ToString());
        Assert.Equal("(4.60, 1.00, 0.00)", second.transform.position.ToString());

        // Clear detaches every guest but leaves their positions as they were.
        rack.Clear();
        Assert.Equal(0, rack.transform.childCount);
        Assert.Equal("(4.60, 1.00, 0.00)", second.transform.position.ToString());
    }

    [Fact]
    public void SpectrumRoundsUpInsideTheArrayAndPicksNeedEntries()
    {
        int[] faces = { 0, 1, 2, 3, 4 };
        // Over five entries, 0.3 picks index 2. Values below 0 or above 1 give the first and last
        // entries.
        Assert.Equal(2, Utils.Spectrum(faces, 0.3f));
        Assert.Equal(0, Utils.Spectrum(faces, -1f));
        Assert.Equal(4, Utils.Spectrum(faces, 2f));
        // Random over an empty array or list throws.
        Assert.Throws<IndexOutOfRangeException>(() => Utils.Random(new int[0]));
        Assert.Throws<ArgumentOutOfRangeException>(() => Utils.Random(new List<int>()));
    }
}
