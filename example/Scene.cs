/*
 * Builds the game scene in code and drives it one typed command at a time. The constructor resets
 * the engine, then makes the camera, the texts, the six-slot gift pile, the guest rack, the
 * controller with its colors, sounds, prefabs and one animator state per GameController.GameState
 * value, and the wheel. Do turns a command into input changes, runs frames through Engine.Frame
 * and returns Screen, which lists the texts, the rack's guests, the pile's gifts, the controller's
 * state and the wheel's motion.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>
/// The host's part: the scene that the Unity editor would hold, built as plain code (the objects, the two
/// prefabs and, in place of the animator graphs, each animator's named states), and the typed commands.
/// </summary>
public class Scene
{
    /// <summary>
    /// Returned for an unknown or empty command, and printed by the caller when parsing a word
    /// fails.
    /// </summary>
    public const string Usage = "commands: space, up, down, press X Y, move X Y, release, enter STATE, wait N";
    /// <summary>
    /// Guests are put on this layer in FriendPrefab, and each gift's targetLayer is the mask 1
    /// &lt;&lt; 8 = 256, which holds only this layer.
    /// </summary>
    public const int GuestLayer = 8;

    public readonly GameController controller;
    public readonly Animator animator;
    public readonly GiftPile pile;
    public readonly GuestRack rack;
    public readonly TextMesh title, itinerary, tooltip, evaluationTitle, evaluationDetail, quote;
    public readonly Renderer wheel;

    public Scene()
    {
        // Clears the shared static scene and input state, so a new Scene discards every object of
        // an earlier one.
        Engine.Reset();
        GameObject camera = Make("Main Camera", null, 0, 0, -10);
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        title = Make("Happy", null, 0, 4).AddComponent<TextMesh>();
        itinerary = Make("Itinerary", null, -6, 3).AddComponent<TextMesh>();
        evaluationTitle = Make("EvaluationTitle", null, 0, 3).AddComponent<TextMesh>();
        evaluationDetail = Make("EvaluationDetail", null, 0, 2).AddComponent<TextMesh>();
        tooltip = Make("Tooltip", null, 0, -1).AddComponent<TextMesh>();
        tooltip.gameObject.tag = "Tooltip";
        quote = Make("Quote", null, 0, 5).AddComponent<TextMesh>();
        quote.gameObject.AddComponent<RandomQuote>();
        Make("Nirvana", null, 100, 0);

        pile = Make("GiftPile", null, 0, -3).AddComponent<GiftPile>();
        // Local x = i - 2.5 gives -2.5, -1.5 ... 2.5; under the pile at y = -3 the slots run from
        // (-2.5, -3) to (2.5, -3) in world space.
        pile.giftDefaultPositions = Enumerable.Range(0, 6).Select(i => Make("Slot" + i, pile.transform, i - 2.5f, 0).transform).ToArray();
        rack = Make("GuestRack", null, 0, 1).AddComponent<GuestRack>();

        GameObject control = Make("GameController", null, 0, 0);
        control.tag = "GameController";
        controller = control.AddComponent<GameController>();
        controller.giftPile = pile;
        controller.guestRack = rack;
        controller.giftColors = new[] { Gift("red", 1, 0, 0), Gift("green", 0, 0.6f, 0), Gift("blue", 0, 0, 1), Gift("gold", 1, 0.8f, 0) };
        controller.shittyColor = Gift("brown", 0.4f, 0.25f, 0.1f);
        controller.friendPrefab = FriendPrefab();
        controller.giftPrefab = GiftPrefab();
        Sounds sounds = control.AddComponent<Sounds>();
        sounds.bells = Clip("bell");
        sounds.scrams = Clip("scram");
        sounds.feet = Clip("feet");
        sounds.cheers = Clip("cheer");
        sounds.mehs = Clip("meh");
        sounds.buhs = Clip("buh");
        sounds.falls = Clip("fall");
        sounds.fireworks = Clip("fireworks");
        sounds.jingles = Clip("jingle");
        animator = control.AddComponent<Animator>();
        // Each iteration has its own state variable, so every lambda builds behaviours for its own
        // state; the Animator here takes the first key as its default state.
        foreach (GameController.GameState state in Enum.GetValues<GameController.GameState>())
        {
            animator.states[state.ToString()] = () => ControllerState(state);
        }

        GameObject wheelObject = Make("Wheel", null, 6, -3);
        wheelObject.AddComponent<Rigidbody>();
        wheel = Sprite(wheelObject, "wheel", 1, 0);
        wheel.material.SetFloat(Shader.PropertyToID("_MotionAmount"), 0f);
        var wheelController = wheelObject.AddComponent<ExampleWheelController>();
        wheelController.acceleration = 1000f;
        wheelController.motionVectorRenderer = wheel;
    }

    // Each state tells the game it was entered; the intro pans, and two states wait for a click.
    static StateMachineBehaviour[] ControllerState(GameController.GameState state)
    {
        // The Animator calls behaviours in this array order on enter and on every step, so
        // ResetTriggers always runs before NotifyGame.
        var behaviours = new List<StateMachineBehaviour> { new ResetTriggers(), new NotifyGame { gameState = state } };
        if (state == GameController.GameState.Start)
        {
            behaviours.Add(new Panning());
        }
        if (state == GameController.GameState.Itinerary || state == GameController.GameState.EndOfYear)
        {
            behaviours.Add(new Clickable { allowSkip = state == GameController.GameState.EndOfYear });
        }
        return behaviours.ToArray();
    }

    static GameObject FriendPrefab()
    {
        // Marking the root as a prefab makes its whole tree inactive: it gets no callbacks and
        // scene searches skip it. Copies made by Object.Instantiate are built as new GameObjects
        // and do not carry the flag.
        GameObject friend = Engine.Prefab(new GameObject("Friend") { layer = GuestLayer });
        friend.AddComponent<Person>();
        friend.AddComponent<Animator>().states = States(new[] { "Walk" });
        friend.AddComponent<CircleCollider2D>();
        // Sorting orders stack the parts back to front: body 0, sweater and head 1, scarf 2, hair
        // 3, face 4.
        Sprite(Make("Body", friend.transform, 0, 0), "body", 1, 0).gameObject.AddComponent<PersonColorScheme>().type = PersonColorScheme.BehaviourType.Primary;
        Make("giftHolder", friend.transform, 0.6f, -0.5f);
        Tint(Sprite(Make("Sweater", friend.transform, 0, 0), "sweater", 1, 1), PersonColorScheme.BehaviourType.Secondary);
        Tint(Sprite(Make("Scarf", friend.transform, 0, 0.4f), "scarf", 0.6f, 2), PersonColorScheme.BehaviourType.Gifting);
        SpriteRenderer hair = Tint(Sprite(Make("Hair", friend.transform, 0, 0.9f), "hair", 0.6f, 3), PersonColorScheme.BehaviourType.Natural);
        hair.gameObject.AddComponent<RandomSprite>().choices = new[] { new Sprite("curls", 0.6f, 0.3f), new Sprite("bun", 0.6f, 0.3f) };
        SpriteRenderer head = Sprite(Make("Head", friend.transform, 0, 0.7f), "head", 0.5f, 1);
        var skin = head.gameObject.AddComponent<SkinColorizer>();
        skin.sprites = new[] { head };
        skin.random = new[] { new Color(1, 0.85f, 0.7f), new Color(0.6f, 0.4f, 0.25f) };
        // The face starts with no sprite; Screen prints face?.name, so it shows empty until a
        // sprite is set.
        SpriteRenderer face = Sprite(Make("Face", friend.transform, 0, 0.7f), null, 0, 4);
        face.gameObject.AddComponent<Expression>().choices = new[] { "angry", "sad", "meh", "glad", "happy" }.Select(n => new Sprite(n, 0.4f, 0.2f)).ToArray();
        return friend;
    }

    static GameObject GiftPrefab()
    {
        GameObject giftObject = Engine.Prefab(new GameObject("Gift"));
        giftObject.AddComponent<Gift>().targetLayer = 1 << GuestLayer;
        // Idle, added first, is the default; Drag stays still, while Drop and Hold carry
        // HomingMotion.
        giftObject.AddComponent<Animator>().states = States(new[] { "Drop", "Hold" }, "Drag");
        giftObject.AddComponent<CircleCollider2D>().radius = 0.4f;
        var parts = new[] { GiftColorScheme.BehaviourType.Base, GiftColorScheme.BehaviourType.Secondary, GiftColorScheme.BehaviourType.Ornament };
        // ToArray runs the Select at once, making one child per part with sorting orders 0, 1, 2
        // and sprites named base, secondary and ornament, in that order.
        giftObject.AddComponent<Appearance>().properties = parts.Select((type, i) =>
        {
            SpriteRenderer part = Sprite(Make(type.ToString(), giftObject.transform, 0, 0), type.ToString().ToLowerInvariant(), 0.8f, i);
            var scheme = part.gameObject.AddComponent<GiftColorScheme>();
            scheme.type = type;
            scheme.random = new[] { Color.white, new Color(1, 0.8f, 0) };
            return part;
        }).ToArray();
        return giftObject;
    }

    // Idle first, as the default state; HomingMotion brings the object home in the homing states.
    static Dictionary<string, Func<StateMachineBehaviour[]>> States(string[] homing, params string[] still)
    {
        // Idle is prepended so it is added first. A name in both lists ends up homing, since the
        // second loop overwrites it. Each lambda returns new instances, which the Animator keeps
        // per state after the first call.
        var states = new Dictionary<string, Func<StateMachineBehaviour[]>>();
        foreach (string state in still.Prepend("Idle"))
        {
            states[state] = () => new StateMachineBehaviour[0];
        }
        foreach (string state in homing)
        {
            states[state] = () => new StateMachineBehaviour[] { new HomingMotion() };
        }
        return states;
    }

    static GameObject Make(string name, Transform parent, float x, float y, float z = 0)
    {
        var gameObject = new GameObject(name);
        // Parent first, then localPosition, so x, y, z are relative to the parent, or world
        // coordinates when there is none.
        gameObject.transform.SetParent(parent, false);
        gameObject.transform.localPosition = new Vector3(x, y, z);
        return gameObject;
    }

    static SpriteRenderer Sprite(GameObject gameObject, string name, float size, int sortingOrder)
    {
        var renderer = gameObject.AddComponent<SpriteRenderer>();
        renderer.sprite = name == null ? null : new Sprite(name, size, size);
        renderer.sortingOrder = sortingOrder;
        return renderer;
    }

    static SpriteRenderer Tint(SpriteRenderer renderer, PersonColorScheme.BehaviourType type)
    {
        var scheme = renderer.gameObject.AddComponent<PersonColorScheme>();
        scheme.type = type;
        scheme.random = new[] { new Color(0.2f, 0.2f, 0.2f), new Color(0.9f, 0.9f, 0.9f) };
        return renderer;
    }

    static GiftColor Gift(string text, float r, float g, float b)
    {
        var color = ScriptableObject.CreateInstance<GiftColor>();
        color.name = color.text = text;
        color.color = new Color(r, g, b);
        // The secondary color lies halfway to white: red (1, 0, 0) gives (1, 0.5, 0.5), gold (1,
        // 0.8, 0) gives (1, 0.9, 0.5).
        color.secondaryColor = new Color((r + 1) / 2, (g + 1) / 2, (b + 1) / 2);
        return color;
    }

    static AudioClip[] Clip(string name)
    {
        return new[] { new AudioClip { name = name } };
    }

    /// <summary>
    /// Runs one command: each runs a frame, or N frames for wait; press, move and release set the mouse
    /// first, space and the arrows a key. Returns what the screen then shows.
    /// </summary>
    public string Do(string command)
    {
        // Empty entries are dropped, so extra spaces are harmless and an empty line gives no
        // words, which falls to the default case.
        string[] words = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        int frames = 1;
        // Any three-word command sets the mouse, which is how press X Y and move X Y take their
        // point; press without numbers keeps the last point. Engine passes the point unchanged to
        // Physics2D.OverlapCircle. A bad number throws FormatException before any input changes.
        if (words.Length == 3)
        {
            Input.mousePosition = new Vector3(float.Parse(words[1], CultureInfo.InvariantCulture), float.Parse(words[2], CultureInfo.InvariantCulture), 0);
        }
        switch (words.FirstOrDefault())
        {
            // Keys last one frame: Engine.Frame clears keysDown and keysHeld at its end, so up and
            // down count as held for that single frame.
            case "space":
                Input.keysDown.Add(KeyCode.Space);
                break;
            case "up":
                Input.keysHeld.Add(KeyCode.UpArrow);
                break;
            case "down":
                Input.keysHeld.Add(KeyCode.DownArrow);
                break;
            // The button stays down until release; Engine.Frame turns each change into one frame
            // of mouseDown or mouseUp and sends OnMouseDrag while held.
            case "press":
                Input.mouseButton = true;
                break;
            case "move":
                break;
            case "release":
                Input.mouseButton = false;
                break;
            case "enter":
                // A trigger naming a state is entered at the animator's next step; any other name
                // stays in triggers. A missing word throws IndexOutOfRangeException.
                animator.SetTrigger(words[1]);
                break;
            case "wait":
                // A count of 0 or less runs no frame and only reports the screen.
                frames = int.Parse(words[1]);
                break;
            default:
                return Usage + "\n";
        }
        for (int i = 0; i < frames; i++)
        {
            Engine.Frame();
        }
        return Screen();
    }

    // A text as it shows, without its rich-text tags.
    public static string Plain(string text)
    {
        // Removes every <...> span, e.g. "<b>Hi</b>" gives "Hi".
        return Regex.Replace(text, "<[^>]*>", "");
    }

    // The texts as they show; the guests on the rack; the pile.
    public string Screen()
    {
        var screen = new StringBuilder();
        foreach (TextMesh text in new[] { title, itinerary, tooltip, evaluationTitle, evaluationDetail, quote })
        {
            // A null text prints as empty, and line breaks become " / " so each text takes one
            // line.
            screen.AppendLine(text.name + ": " + Plain(text.text ?? "").Replace("\n", " / "));
        }
        foreach (Transform place in rack.transform)
        {
            // A rack place can be empty, and GetComponentInChildren finds only active guests, so
            // an inactive one is skipped.
            Person person = place.GetComponentInChildren<Person>();
            if (person)
            {
                Sprite face = person.GetComponentInChildren<Expression>().GetComponent<SpriteRenderer>().sprite;
                string gift = person.currentGift ? person.currentGift.GetComponent<Gift>().color.text : "none";
                screen.AppendLine($"guest {person.name} at {person.transform.position}, happiness {person.happiness:F2}, face {face?.name}, gift {gift}");
            }
        }
        foreach (Transform slot in pile.giftDefaultPositions)
        {
            // A slot's children are the gifts lying on it; the loop allows none or several.
            foreach (Transform giftTransform in slot)
            {
                Gift gift = giftTransform.GetComponent<Gift>();
                screen.AppendLine($"pile gift at {giftTransform.position}, {gift.color.text}{(gift.locked ? ", locked" : "")}");
            }
        }
        screen.AppendLine($"controller: {controller.currentState}, triggers [{string.Join(", ", animator.triggers)}], Success {animator.GetBool("Success")}");
        screen.AppendLine($"wheel motion {wheel.material.GetFloat(Shader.PropertyToID("_MotionAmount")):F2}");
        return screen.ToString();
    }
}
