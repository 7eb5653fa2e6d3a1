using UnityEngine;
using PathologicalGames;

public class IWeaponXController : MonoBehaviour
{
    protected bool isInstalled; // Tạo ra súng với dame tính toán + check sự kiện nhặt decay ...
    protected bool isInitFirst; // Subscribe sự kiện  

    /// <summary>
    /// Clearing both flags lets a pooled weapon run InitFirst and Install again on reuse.
    /// </summary>
    public virtual void ResetData()
    {
        isInstalled = false;
        isInitFirst = false;
    }

    public virtual void SetUpShot() { }
    public virtual void SetUpStopShot() { }
    public virtual void SetUpPauseShot() { }
    public virtual void SetUpResumeShot() { }
}
