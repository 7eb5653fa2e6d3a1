/*
 * A pooled floating label that sets its text, fades to transparent over 1.3 seconds while
 * drifting, and then despawns itself to the "FloatingText" pool. Despawning restores the colour
 * captured in Awake.
 */
using PathologicalGames;
using TMPro;
using UnityEngine;

public class MyFloatingText : MonoBehaviour
{
    public TextMeshPro tmPro;
    Color baseColor;

    private void Awake()
    {
        baseColor = tmPro.color;
    }

    void ResetData()
    {
        tmPro.color = baseColor;
    }

    public void Show(string _content)
    {
        tmPro.text = _content;
        var _tmpColor = tmPro.color;
        // Alpha is forced to 1 whatever the prefab colour's alpha was, so every label starts fully
        // visible.
        _tmpColor.a = 1;
        tmPro.color = _tmpColor;

        Vector3 _tmpPos = transform.position;
        float _tmpDeltaX = Random.Range(-0.2f, 0.2f);
        float _tmpDeltaY = Random.Range(-0.02f, 0.01f);
        _tmpPos.x += _tmpDeltaX;
        _tmpPos.y += _tmpDeltaY;
        // The time is distance / 0.3. For example, offsets of 0.2 and -0.02 give a distance of
        // about 0.201 and a time of about 0.67 s. After that the label drifts 0.1 further
        // sideways, in the sign of the first x offset, and 0.2 down over 1 s.
        LeanTween.move(gameObject, _tmpPos, Vector2.Distance(transform.position, _tmpPos) / 0.3f)
            .setOnComplete(() =>
            {
                LeanTween.moveX(gameObject, _tmpDeltaX > 0 ?
                transform.position.x + 0.1f : transform.position.x - 0.1f, 1);
                LeanTween.moveY(gameObject, transform.position.y - 0.2f, 1);
            });
        // The fade alone sets the lifetime. At 1.3 s the label despawns, and SelfDestruction
        // cancels any drift tween still running.
        LeanTween.value(gameObject, tmPro.color.a, 0, 1.3f)
        .setOnUpdate((float _value) =>
        {
            _tmpColor = tmPro.color;
            _tmpColor.a = _value;
            tmPro.color = _tmpColor;
        })
        .setOnComplete(() =>
        {
            SelfDestruction();
        }).
        setEase(LeanTweenType.easeInSine);
    }

    public virtual void SelfDestruction() //Tự huỷ, hoặc cho về pool
    {
        // An inactive object has already been despawned, so a second call does nothing.
        if (!gameObject.activeSelf)
        {
            return;
        }
        LeanTween.cancel(gameObject);
        PoolManager.Pools["FloatingText"].Despawn(gameObject.transform);
    }

    protected void OnSpawned()
    {

    }

    protected void OnDespawned()
    {
        ResetData();
    }
}
