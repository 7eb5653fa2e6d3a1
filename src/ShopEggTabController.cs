/*
 * Builds one row per egg log for either the pet egg shop or the equipment egg shop, and counts how
 * many free eggs are ready. RefreshList picks the log list by eggShopType and destroys the old
 * rows. It then creates rows only for logs whose chestId resolves to item info, and fills in their
 * static data.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using MonsterTrainer;

public class ShopEggTabController : ShopTabController {
	public enum EggShopType {
		PetShop,
		EquipmentShop
	}
	public ShopPanelRowController normalRowPrefab;
	public RectTransform rowContainer;
	public List<ShopPanelRowController> rows;
	public EggShopType eggShopType;

	public override void RefreshList () {
		if (rows != null) {
			for (int i = 0; i < rows.Count; ++i) {
				Destroy (rows[i].gameObject);
			}
		}
		List<ShopDataEggLog> eggLogs = null;
		if (eggShopType == EggShopType.PetShop) {
			eggLogs = DataManager.Instance.shopData.petEggLogs;
		} else {
			eggLogs = DataManager.Instance.shopData.equipmentEggLogs;
		}
		if (eggLogs != null) {
			rows = new List<ShopPanelRowController>();
			for (int i = 0; i < eggLogs.Count; ++i) {
				ShopDataEggLog eggLog = eggLogs[i];
				ChestInfo info = (ChestInfo) GameInformation.instance.GetItemInfo (eggLog.chestId);
				if (info != null) {
					ShopPanelRowController rowPrefab = null;
					rowPrefab = normalRowPrefab;
					ShopPanelRowController newRow = Instantiate (rowPrefab);
					newRow.transform.SetParent (rowContainer, false);
					newRow.transform.localScale = Vector3.one;
					newRow.SetData (eggLog);
					// The lambda reads onFreeEggStatusChanged when it is invoked, not now, so a
					// handler assigned to the tab after RefreshList still receives row
					// notifications.
					newRow.onFreeEggStatusChanged = () => {
						onFreeEggStatusChanged ();
					};
					rows.Add (newRow);
				}
			}
			InitBasicData ();
		}
	}

	public override void InitBasicData () {
		rows.ForEach (i => i.InitBasicData ());
	}

	public override void InitCountdownData () {
		rows.ForEach (i => i.InitCountdownData ());
	}

	public override int NumberOfRedNotice () {
		return 0;
	}

	public override int NumberOfGreenNotice () {
		int ret = 0;
		List<ShopDataEggLog> eggLogs = null;
		if (eggShopType == EggShopType.PetShop) {
			eggLogs = DataManager.Instance.shopData.petEggLogs;
		} else {
			eggLogs = DataManager.Instance.shopData.equipmentEggLogs;
		}
		if (eggLogs != null) {
			for (int i = 0; i < eggLogs.Count; ++i) {
				ShopDataEggLog eggLog = eggLogs[i];
				// DateTime.MinValue marks a log with no free egg scheduled; otherwise the egg
				// counts once its time has passed. For example, a time 30 s ago gives -30, which
				// counts.
				if (eggLog.nextFreeChestTime != DateTime.MinValue) {
					if ((eggLog.nextFreeChestTime - DateTime.Now).TotalSeconds <= 0) {
						ret += 1;
					}
				}
			}
		}
		return ret;
	}
}
