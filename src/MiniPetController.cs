/*
 * Small pet that follows a placeholder on the mount and fires through its own gun, using the
 * host's damage and attack speed. Its Install sets sorting orders, installs itself at level 1 and
 * configures the gun. On the host's hide and revive it hides with the gun stopped, then reappears
 * at the placeholder and resumes shooting.
 */
using System.Collections.Generic;
using UnityEngine;

public class MiniPetController : IPetController
{
    public IGunController gunController;
    public List<SpriteRenderer> myBodyPartRenderers;

    private ICharacterController.Element _element;

    public ICharacterController.Element element
    {
        get
        {
            return _element;
        }
        // The value reaches the gun only once installed; before that only the field changes.
        set
        {
            _element = value;
            if (gunController != null && isInstalled)
            {
                gunController.currentElementOfBullet = _element;
            }
        }
    }

    public void Install(IMountController _host, float _damageFromHost, float _atkSpeed, Transform _placeHolder, int _sortingOrder)
    {
        if (isInstalled)
        {
            return;
        }

        host = _host;
        objFollow = _placeHolder.gameObject;
        canFollow = true;
        canMakeDamage = false;

        // Each body part gets the base order plus its list position, so base 10 gives 10, 11, 12.
        if (myBodyPartRenderers != null)
        {
            for (int i = 0; i < myBodyPartRenderers.Count; i++)
            {
                myBodyPartRenderers[i].sortingOrder = _sortingOrder + i;
            }
        }

        // Level 1, evolution 1 and a power-up cap of 0, so GetItemLevelUp never raises it.
        Install(1, 1, 0);

        gunController.Install(host.gameObject, 1);
        gunController.basicDamage = _damageFromHost;
        gunController.basicAttackSpeed = _atkSpeed;
        // SetInfoAgain recomputes the gun after its basic values change; the damage update below
        // repeats it.
        gunController.SetInfoAgain();
    }

    public void SetDamageFromHostAgain(float _damageFromHost)
    {
        if (!isInstalled)
        {
            return;
        }

        gunController.basicDamage = _damageFromHost;
        gunController.SetInfoAgain();
    }

    public void StartFollowHost()
    {
        if (!isInstalled)
        {
            return;
        }

        gameObject.SetActive(true);
        SetUpFollow(objFollow);
    }

    public override void HideAndWaitToRevive()
    {
        if (!isInstalled)
        {
            return;
        }

        // Stops shooting and following, parks at the placeholder, and stays hidden until
        // SetUpRevive.
        gunController.SetUpStopShot();
        StopAllCoroutines();
        actionFollow = null;
        if (objFollow != null)
        {
            transform.position = objFollow.transform.position;
        }
        gameObject.SetActive(false);
    }

    public override void SetUpRevive()
    {
        if (!isInstalled)
        {
            return;
        }

        gameObject.SetActive(true);
        if (objFollow != null)
        {
            transform.position = objFollow.transform.position;
        }
        SetUpFollow(objFollow);
        gunController.SetUpShot();
    }

    /// <summary>
    /// Stops the gun and clears isInstalled before destroying, so setters called in the same frame
    /// do nothing.
    /// </summary>
    public void SelfDestruction()
    {
        if (gunController != null)
        {
            gunController.SetUpStopShot();
        }
        isInstalled = false;
        Destroy(gameObject);
    }
}
