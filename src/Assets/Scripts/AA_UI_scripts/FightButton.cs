using UnityEngine;

/// <summary>
/// Empty component with no state or behaviour.
/// </summary>
public class FightButton : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
