/*
 * Holds the setup for three auras, each a prefab with a local position, beside the objects and
 * controllers made from them at run time.
 */
using System;
using UnityEngine;

[Serializable]
public class AuraOfPcPlayer
{
    [Serializable]
    public class AuraInfo
    {
        public GameObject auraPrefab;
        public Vector3 positionLocal;
    }

    public AuraInfo shotSlowlyAuraInfo = new AuraInfo();
    public AuraInfo superShotAuraInfo = new AuraInfo();
    public AuraInfo doubleScoreAuraInfo = new AuraInfo();

    /// <summary>
    /// Marked NonSerialized so runtime instances are never saved along with the prefab setup.
    /// </summary>
    [NonSerialized] public GameObject shotSlowlyAura;
    [NonSerialized] public GameObject superShotAura;
    [NonSerialized] public GameObject doubleScoreAura;

    [NonSerialized] public AuraController shotSlowlyAuraController;
    [NonSerialized] public AuraController superShotAuraController;
    [NonSerialized] public AuraController doubleScoreAuraController;
}
