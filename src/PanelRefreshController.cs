/*
 * Scales an indicator by a value clamped to 0..1 and switches its animator between the Play and
 * Idle triggers when the value crosses 1.
 */
using UnityEngine;

public class PanelRefreshController : MonoBehaviour {

    public float preferedHeight;
    public GameObject indicator;
    public Animator indicatorAnim;
    /// <summary>
    /// Records which trigger fired last, so a trigger fires only on a crossing; values of 1.2 then
    /// 1.5 fire Play just once.
    /// </summary>
    bool isAnimating = true;

    public void SetIndicatorValue(float value)
    {
        var newValue = Mathf.Clamp(value, 0, 1);
        indicator.gameObject.transform.localScale = new Vector3(newValue, newValue, newValue);
        if(value >= 1 && isAnimating == false)
        {
            isAnimating = true;
            indicatorAnim.SetTrigger("Play");
        }
        else if(value < 1 && isAnimating == true)
        {
            isAnimating = false;
            indicatorAnim.SetTrigger("Idle");
        }
    }

    void OnEnable()
    {
        // Each enable resets to the idle state, so the next value of 1 or more fires Play again.
        isAnimating = false;
        indicatorAnim.SetTrigger("Idle");
    }
}
