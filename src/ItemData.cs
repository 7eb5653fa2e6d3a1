/*
 * Links an item to its static ItemInfo through infoId and caches the lookup.
 */
using UnityEngine;

[System.Serializable]
public class ItemData
{
    public ItemInfo.ItemID infoId;
    [System.NonSerialized]
    private ItemInfo _myInfo;
    /// <summary>
    /// Looked up on first access and then cached. The cache is NonSerialized, so it is rebuilt
    /// after loading. The original-mount soul stone resolves to the soul stone of whichever mount
    /// is original at that first access.
    /// </summary>
    public ItemInfo myInfo
    {
        get
        {
            if (_myInfo == null)
            {
                if (infoId == ItemInfo.ItemID.originalMountSoulStone)
                {
                    _myInfo = GameInformation.instance.GetItemInfo(ItemInfo.SoulstoneIdOfQuadevia(DataManager.Instance.mountData.originalMountType));
                }
                else
                {
                    _myInfo = GameInformation.instance.GetItemInfo(infoId);    
                }
                
            }
            return _myInfo;
        }
    }
    
    public ItemData()
    {
    }
}
