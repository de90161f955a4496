using UnityEngine;

/// <summary>
/// Both hooks are empty, so attaching this behaviour has no effect.
/// </summary>
public class Responses : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
