/*
 * Makes a gift sprite draggable with the mouse and hands it to the Person under it on release.
 * Pressing lifts it out of a Person that holds it via DetachGift, dragging moves it by the stored
 * cursor offset, and releasing calls Person.Receive, falling back to the Idle animation if the
 * person did not keep it. Every mouse handler returns early while locked is true; Person.Receive
 * sets that flag and Person.DetachGift clears it. Hovering an unlocked gift writes its colored
 * description into the shared tooltip TextMesh.
 */
using System.Text;
using UnityEngine;

public class Gift : MonoBehaviour
{
    public GiftColor color;
    private Vector3 screenPoint;
    private Vector3 offset;
    public LayerMask targetLayer;
    /// <summary>
    /// Starts true, so a gift cannot be dragged until something clears the flag, as
    /// Person.DetachGift does.
    /// </summary>
    public bool locked = true;

    private TextMesh _tooltip;

    /// <summary>
    /// One counter shared by every Gift; it grows by 10 on each bringToFront call, so the gift
    /// raised most recently sorts above all earlier ones.
    /// </summary>
    private static int _serial;

    private void Start()
    {
        _tooltip = GameObject.FindGameObjectWithTag("Tooltip").GetComponent<TextMesh>();
        bringToFront();
    }

    private void bringToFront()
    {
        var renderers = GetComponentsInChildren<SpriteRenderer>();
        foreach (var s in renderers)
        {
            // Reducing modulo 10 keeps each sprite's layering inside the gift (0 to 9) and drops
            // any earlier lift before the counter is added. Example: order 23 with the counter at
            // 40 becomes 3, then 43.
            s.sortingOrder %= 10;
            s.sortingOrder += _serial;
        }

        _serial += 10;
    }
    
    public void OnMouseDown()
    {
        if (locked) {
            return;
        }

        bringToFront();
        gameObject.GetComponent<Animator>().SetTrigger("Drag");
    
        // The screen depth is stored so that the drag can convert the cursor back to world space
        // at the same distance from the camera.
        screenPoint = Camera.main.WorldToScreenPoint(gameObject.transform.position);
    
        // The offset from the cursor's world point to the gift keeps the grab point under the
        // cursor instead of snapping the gift's center to it.
        offset = gameObject.transform.position - Camera.main.ScreenToWorldPoint(
            new Vector3(Input.mousePosition.x, Input.mousePosition.y, screenPoint.z));

        // Looks for the first collider on targetLayer within 0.5 units of the gift; that
        // collider's object must carry the Person component.
        Collider2D target = Physics2D.OverlapCircle(transform.position, 0.5f, targetLayer);
        if (target != null)
        {
            Person person = target.gameObject.GetComponent<Person>();
            person.DetachGift(this);
        }
    }

    void OnMouseDrag()
    {
        if (locked) {
            return;
        }

        Vector3 curScreenPoint = new Vector3(Input.mousePosition.x, Input.mousePosition.y, screenPoint.z);
        
        Vector3 curPosition = Camera.main.ScreenToWorldPoint(curScreenPoint) + offset;
        transform.position = curPosition;
        
        Collider2D target = Physics2D.OverlapCircle(transform.position, 0.5f, targetLayer);
        if (target != null)
        {
            Person person = target.gameObject.GetComponent<Person>();
            person.DraggingGift(this);
        }
    }

    void OnMouseUp()
    {
        if (locked) {
            return;
        }
        
        bringToFront();
        
        Collider2D target = Physics2D.OverlapCircle(transform.position, 0.5f, targetLayer);
        if (target != null)
        {
            Person person = target.gameObject.GetComponent<Person>();
            // Receive does the parenting and animation when it takes the gift, so the Idle trigger
            // below is skipped.
            person.Receive(this);
            // Receive returns without taking the gift when the person already holds one or the
            // gift has no color, so this comparison tells whether it was kept.
            if (person.currentGift == gameObject)
            {
                return;
            }
        }
        
        // Reached when the gift was dropped away from any person, or when the person refused it.
        gameObject.GetComponent<Animator>().SetTrigger("Idle");
    }

    public void OnMouseEnter()
    {
        if (!locked)
        {
            _tooltip.text = PrettyDescription();
        }
    }

    /// <summary>
    /// Builds rich text such as "This is a \n&lt;color='#FF0000'&gt;red&lt;/color&gt; gift", where
    /// ToHtmlStringRGB supplies the six hex digits without the leading #.
    /// </summary>
    public string PrettyDescription()
    {
        StringBuilder descriptionString = new StringBuilder();
        descriptionString.Append("This is a \n");
        descriptionString.Append("<color='#");
        descriptionString.Append(ColorUtility.ToHtmlStringRGB(color.color));
        descriptionString.Append("'>");
        descriptionString.Append(color.text);
        descriptionString.Append("</color>");
        descriptionString.Append(" gift");
        return descriptionString.ToString();
    }
}
