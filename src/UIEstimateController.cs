/*
 * Holds UI references for estimate displays: a value bar, current against estimated numbers with
 * an arrow, a list of skill icons, and star lists with an arrow.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class UIEstimateControllerBar : MonoBehaviour
{
    public Image imageValue;
    public Text textValue;
}
public class UIEstimateControllerNumber : MonoBehaviour
{
    public Text textLabel;
    public Text textValueCurrent;
    public Text textValueEstimate;
    public Image imageArrow;
}
public class UIEstimateControllerSkills : MonoBehaviour
{
    public UIEstimateControllerSkillsList skillListController;
}
public class UIEstimateControllerSkillsList : MonoBehaviour
{
    public List<Image> listSkill;
}
public class UIEstimateControllerStars : MonoBehaviour
{
    public List<UIStarList> listStarsController;
    public Image imageArrow;
}
