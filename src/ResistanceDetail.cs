/*
 * Serializable holder for three per-enemy status-effect resistance values.
 */
using System;

[Serializable]
public class ResistanceDetail {
    public float poisonResistance;
    public float burnedResistance;
    public float coldResistance;
}
