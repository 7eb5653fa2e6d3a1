using UnityEngine;

/// <summary>
/// Lưu thông tin của đạn
/// </summary>
public class BulletInfo : MonoBehaviour
{
}

#region BulletPrefab
[System.Serializable]
public class BulletPrefab
{
    public BulletInfo prefab;
}
#endregion
