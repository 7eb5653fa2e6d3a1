/*
 * Fills one row of five list cells. It creates the cell objects from a prefab on first use and
 * wires their clicks to this row's callbackOnClickItem.
 */
using System.Collections.Generic;
using MonsterTrainer;
using UnityEngine;

public class PettodexListRow_Controller : MonoBehaviour
{
    public PettodexListItem_Controller prefabItem_Controller;
    public List<PettodexListItem_Controller> listItem_Controller;
    public System.Action<IPetInfo.PetType> callbackOnClickItem;
    
    public void OnClickItem(IPetInfo.PetType petType)
    {
        if(callbackOnClickItem != null)
        {
            callbackOnClickItem(petType);
        }
    }
    public void StartShowRow(int rowIndex)
    {
        gameObject.SetActive(true);
        // Cells are only added, never removed, so a reused row keeps its objects and only the
        // first five are refreshed.
        while(listItem_Controller.Count < 5)
        {
            PettodexListItem_Controller newListItem_Controller = Instantiate(prefabItem_Controller, transform, false) as PettodexListItem_Controller;
            newListItem_Controller.callbackOnClickItem = OnClickItem;
            listItem_Controller.Add(newListItem_Controller);
        }
        List<IPetInfo.PetType> newListPetType = new List<IPetInfo.PetType>(5);
        for(int i = 0; i < 5; ++ i)
        {
            IPetInfo.PetType petType = IPetInfo.PetType.None;
            // Example: with 12 visible pets, row 2 covers indexes 10 to 14, so cells 0 and 1 get
            // pets and cells 2 to 4 get None.
            int listIndex = rowIndex * 5 + i;
            if(listIndex < Pettodex_Manager.instance.listPetCanShow.Count)
            {
                petType = Pettodex_Manager.instance.listPetCanShow[listIndex];
            }
            listItem_Controller[i].StartShow(petType);
        }
    }
}
