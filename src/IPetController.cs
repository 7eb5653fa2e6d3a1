/*
 * Base pet that attaches to a mount host, mirrors the host's immunity, and follows a target object
 * by lerping toward it each fixed step. Install copies level, evolution and the power-up cap from
 * the pet detail, and only once until ResetData clears isInstalled. SetHost moves the hide and
 * revive subscriptions between hosts, so only the current host triggers HideAndWaitToRevive and
 * SetUpRevive. Subclasses fill the empty hooks for guns, flying, silence, stopping and reviving.
 */
using System.Collections;
using UnityEngine;

public class IPetController : MonoBehaviour
{
    [Header("Follow")]
    public float speedFollow = 10f;

    [Header("Parameter Bonus Detail")]
    public CharactorParameterBonus parameterBonus;

    public PetDetail petDetail { get; set; }

    public IMountController host { get; set; }

    public bool isPartner { get; set; }

    public bool isInstalled { get; set; }

    public int currentLevel { get; set; }

    public int currentLevelEvolution { get; set; }

    public int powerUpCollected { get; set; }

    public int maxPowerUpCanCollect { get; set; }

    public GameObject objFollow { get; set; }

    public bool canFollow { get; set; }

    public bool canMakeDamage { get; set; }

    public bool isImmune
    {
        get
        {
            return host != null && host.isImmune;
        }
    }

    /// <summary>
    /// Handle of the follow coroutine. While it is non-null, SetUpFollow does not start a second
    /// one.
    /// </summary>
    protected IEnumerator actionFollow;

    /// <summary>
    /// Stops coroutines and invokes and unhooks the host before clearing state, so a reused pet
    /// carries nothing over from its last owner.
    /// </summary>
    public virtual void ResetData()
    {
        StopAllCoroutines();
        CancelInvoke();
        SetHost(null);

        isInstalled = false;
        isPartner = false;
        currentLevel = 0;
        currentLevelEvolution = 0;
        powerUpCollected = 0;
        maxPowerUpCanCollect = 0;
        canFollow = true;
        canMakeDamage = false;
        actionFollow = null;

        if (parameterBonus != null)
        {
            parameterBonus.ResetData();
        }
    }

    public virtual void Install(PetDetail _petDetail, IMountController _host)
    {
        if (isInstalled)
        {
            return;
        }

        petDetail = _petDetail;
        SetHost(_host);
        canFollow = true;
        canMakeDamage = false;

        // Creates the bonus holder if the inspector left it empty, then clears it.
        if (parameterBonus == null)
        {
            parameterBonus = new CharactorParameterBonus();
        }
        parameterBonus.ResetData();

        // Missing info gives a cap of 0. The level is at least 1, so a stored level 0 installs as
        // 1.
        int _maxPowerUpCanCollect = petDetail.myInfo != null ? petDetail.myInfo.maxItemLevelUpCanCollect : 0;
        Install(Mathf.Max(1, petDetail.level), petDetail.levelEvolution, _maxPowerUpCanCollect);
    }

    /// <summary>
    /// Ignored once installed; the first install wins until ResetData.
    /// </summary>
    public virtual void Install(int _level, int _levelEvolution, int _maxPowerUpCanCollect)
    {
        if (!isInstalled)
        {
            currentLevel = _level;
            currentLevelEvolution = _levelEvolution;
            maxPowerUpCanCollect = _maxPowerUpCanCollect;
            powerUpCollected = 0;
            isInstalled = true;
        }
    }

    /// <summary>
    /// isPartner is set even if the pet is already installed and Install returns early.
    /// </summary>
    public virtual void InstallForPartner(PetDetail _petDetail, IMountController _host)
    {
        isPartner = true;
        Install(_petDetail, _host);
    }

    public void InstallAgainForNewMountInterChange(IMountController _host)
    {
        if (!isInstalled)
        {
            return;
        }

        SetHost(_host);
    }

    /// <summary>
    /// Unsubscribes from the old host before subscribing to the new one, so handlers are never
    /// doubled. Passing null detaches.
    /// </summary>
    protected void SetHost(IMountController _host)
    {
        if (host != null)
        {
            host.onHideAndWaitToRevive -= HideAndWaitToRevive;
            host.onRevive -= SetUpRevive;
        }

        host = _host;

        if (host != null)
        {
            host.onHideAndWaitToRevive += HideAndWaitToRevive;
            host.onRevive += SetUpRevive;
        }
    }

    public virtual void InstallGun()
    {
    }

    public virtual void InstallPassiveSkill()
    {
        if (!isInstalled || petDetail == null || petDetail.passiveSkills == null)
        {
            return;
        }

        // Each passive skill writes into this pet's parameter bonus against the current host.
        for (int i = 0; i < petDetail.passiveSkills.Count; i++)
        {
            petDetail.passiveSkills[i].InstallToHost(parameterBonus, host);
        }
    }

    public void SetObjectToFollow(GameObject _objFollow)
    {
        objFollow = _objFollow;
    }

    public void SetUpFollow(GameObject _objFollow)
    {
        objFollow = _objFollow;
        if (actionFollow == null)
        {
            actionFollow = DoActionFollow();
            StartCoroutine(actionFollow);
        }
    }

    /// <summary>
    /// Runs until stopped. Each step covers speedFollow * fixedDeltaTime of the remaining gap, so
    /// 10 * 0.02 closes 20 percent of the distance per step.
    /// </summary>
    IEnumerator DoActionFollow()
    {
        while (true)
        {
            yield return Yielders.FixedUpdate;
            if (objFollow != null && canFollow)
            {
                transform.position = Vector3.Lerp(transform.position, objFollow.transform.position, speedFollow * Time.fixedDeltaTime);
            }
        }
    }

    public void SetBeforeAppearingForPartner()
    {
        if (!isInstalled || !isPartner)
        {
            return;
        }

        // Snaps to the target and clears the handle so that SetUpFollow starts a fresh coroutine.
        if (objFollow != null)
        {
            transform.position = objFollow.transform.position;
            actionFollow = null;
            SetUpFollow(objFollow);
        }
    }

    public virtual void SetUpFly()
    {
    }

    public virtual void SetUpSilent()
    {
    }

    public virtual void SetUpFinishSilent()
    {
    }

    public virtual void SetUpStopAction()
    {
    }

    public virtual void HideAndWaitToRevive()
    {
    }

    public virtual void SetUpRevive()
    {
    }

    public virtual void GetItemLevelUp()
    {
        // Level rises by one per item up to the cap. For example, starting at level 1 with cap 3
        // reaches level 4.
        if (!isInstalled || powerUpCollected >= maxPowerUpCanCollect)
        {
            return;
        }

        powerUpCollected++;
        currentLevel++;
    }

    public virtual void OnEventTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("SilentGas"))
        {
            // Silent gas silences only when the host is not immune, while leaving it always ends
            // silence.
            if (!isImmune)
            {
                SetUpSilent();
            }
        }
    }

    public virtual void OnEventTriggerExit2D(Collider2D other)
    {
        if (other.CompareTag("SilentGas"))
        {
            SetUpFinishSilent();
        }
    }

    /// <summary>
    /// Detaching here drops the host's event references to the destroyed pet.
    /// </summary>
    void OnDestroy()
    {
        SetHost(null);
    }
}
