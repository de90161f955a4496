using UnityEngine;

public class Expression : MonoBehaviour
{
    public Sprite[] choices;
    Person person;
    SpriteRenderer render;
    // Start is called before the first frame update
    void Start()
    {
        person = GetComponentInParent<Person>();
        render = GetComponent<SpriteRenderer>();
    }

    // Update is called once per frame
    void LateUpdate()
    {
        // Runs in LateUpdate so that a happiness change made during Update shows in the same
        // frame.
        render.sprite = Utils.Spectrum<Sprite>(choices, person.happiness);
    }
}
