using UnityEngine;

/// <summary>
/// Holds no behaviour; row logic lives in PettodexListRow_Controller.
/// </summary>
public class PettodexListRow_Panel : MonoBehaviour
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
