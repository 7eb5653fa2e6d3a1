/*
 * Drives the scrolling pet list. On show it slides the list panel up from 500 units below, and on
 * hide it slides it back down. It tells an OptimizedScrollRect how many five-pet rows to present
 * and fills each row object the scroll rect hands back through OnShowRow. Cell clicks pass through
 * rows to this object's callbackOnClickItem.
 */
using System.Collections;
using System.Collections.Generic;
using MonsterTrainer;
using UnityEngine;

public class PettodexList_Controller : MonoBehaviour
{
    public PettodexList_Panel viewObject;
    public PettodexListRow_Controller prefabRow_Controller;
    public System.Action<IPetInfo.PetType> callbackOnClickItem;

    public void OnClickItem(IPetInfo.PetType petType)
    {
        if(callbackOnClickItem != null)
        {
            callbackOnClickItem(petType);
        }
    }
    public void OnShowRow(GameObject rowObject, int rowIndex)
    {
        PettodexListRow_Controller rowController = rowObject.GetComponent<PettodexListRow_Controller>();
        // Row objects without a PettodexListRow_Controller are skipped.
        if(rowController != null)
        {
            StartShowRow(rowController, rowIndex);
        }
    }
    public Coroutine StartShowList()
    {
        gameObject.SetActive(true);
        return StartCoroutine(ShowList());
    }
    public IEnumerator ShowList()
    {
        viewObject.transform.localPosition = new Vector2(0.0f, -500.0f);
        viewObject.scrollrectPetList.prefabItem = prefabRow_Controller.GetComponent<UnityEngine.UI.LayoutElement>();
        // Rows are rounded up so a partial last row still appears: 12 pets give 3 rows, and 0 pets
        // give 0.
        int rowAmount = Mathf.CeilToInt(Pettodex_Manager.instance.listPetCanShow.Count/5.0f);
        viewObject.scrollrectPetList.StartShow(rowAmount, OnShowRow);
        yield return viewObject.TweenLocalPosition(viewObject, new Vector2(0.0f, 0.0f), 0.4f);
    }
    public Coroutine StartHide()
    {
        return StartCoroutine(Hide());
    }
    public IEnumerator Hide()
    {
        yield return viewObject.TweenLocalPosition(viewObject, new Vector2(0.0f, -500.0f), 0.4f);
        // Deactivates only after the slide down has finished.
        gameObject.SetActive(false);
    }
    public void StartChangeList()
    {
        // Called after the selection changes, so visible rows redraw their highlight.
        int rowAmount = Mathf.CeilToInt(Pettodex_Manager.instance.listPetCanShow.Count/5.0f);
        viewObject.scrollrectPetList.StartChange(rowAmount, OnShowRow);
    }
    public void StartShowRow(PettodexListRow_Controller rowController, int rowIndex)
    {
        rowController.callbackOnClickItem = OnClickItem;
        rowController.StartShowRow(rowIndex);
    }
    public void StartChangeRow(PettodexListRow_Controller rowController, int rowIndex)
    {
    }
}
