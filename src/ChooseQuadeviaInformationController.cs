/*
 * Shows the name and description of a mount type, read from GameInformation, in two text fields
 * that are blanked on Awake.
 */
using UnityEngine;
using System.Collections;

public class ChooseQuadeviaInformationController : MonoBehaviour
{
    public PanelChooseQuadeviaInformation chooseQuadeviaInformationPanel;

    public IMountInfo.MountType mountType;

    public void Awake()
    {
        chooseQuadeviaInformationPanel.textName.text = string.Empty;
        chooseQuadeviaInformationPanel.textInformation.text = string.Empty;
    }

    public void StartRefresh()
    {
        IMountInfo mountInfo = GameInformation.instance.GetMountInfo(mountType);

        chooseQuadeviaInformationPanel.textName.text = mountInfo.mountName;
        chooseQuadeviaInformationPanel.textInformation.text = mountInfo.description;
    }

    public Coroutine StartShow(IMountInfo.MountType newMountType) 
    {
        // The object is activated first because Unity cannot start a coroutine on an inactive
        // GameObject. Show then refreshes the text before its first yield, so the labels change
        // within this call.
        gameObject.SetActive(true);
        return StartCoroutine(Show(newMountType));
    }

    public IEnumerator Show(IMountInfo.MountType newMountType) 
    {
        mountType = newMountType;
        StartRefresh();
        yield return null;
    }
}
