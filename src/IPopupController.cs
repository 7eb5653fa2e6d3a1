/*
 * Base popup that closes by deactivating and destroying its own object. It stores an onClose
 * action for callers.
 */
using System;
using UnityEngine;

public class IPopupController : MonoBehaviour
{
    [NonSerialized]
    public Action onClose;

    public virtual void SelfDestruction()
    {
        gameObject.SetActive(false);
        Destroy(gameObject);
    }
}
