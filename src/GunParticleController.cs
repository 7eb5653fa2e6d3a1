using UnityEngine;

public class GunDetailInfoSaved
{
    public float startSpeed = 0f;
    public float startLifetime = 0f;
}

[System.Serializable]
public class GunParticleInfo
{
    public ParticleSystem gunDetail = null;
    [System.NonSerialized] public GunDetailInfoSaved gunDetailSaved = null;
    public ParticleSystemRenderer gunRenderer = null;

    // Información Bala
    public BulletParticleInfo bulletInfo = null;

    public void BackUpGunDetail()
    {
        if (gunDetail == null)
        {
            return;
        }

        gunDetailSaved = new GunDetailInfoSaved();
        gunDetailSaved.startSpeed = gunDetail.startSpeed;
        gunDetailSaved.startLifetime = gunDetail.startLifetime;
    }

    public void LoadGunDetailFromDataSaved()
    {
        if (gunDetailSaved == null)
        {
            return;
        }

        if (gunDetail == null)
        {
            return;
        }

        gunDetail.startSpeed = gunDetailSaved.startSpeed;
        gunDetail.startLifetime = gunDetailSaved.startLifetime;
    }
}

[System.Serializable]
public class ElementBulletParticle
{
    public Texture fire = null;
    public Texture wood = null;
    public Texture water = null;
}
