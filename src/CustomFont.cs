using UnityEngine;

/// <summary>
/// Both Unity messages are empty and do nothing.
/// </summary>
public class CustomFont : MonoBehaviour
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
