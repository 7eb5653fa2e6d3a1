/*
 * Calls DataManager.Init when this component wakes.
 */
using UnityEngine;

public class HighlighterTest : MonoBehaviour
{
    public void Awake()
    {
        DataManager.Init();
    }

    public void OnEnable()
    {
       
    }
}
