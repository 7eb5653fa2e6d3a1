/*
 * Spawns pooled floating texts at a given position and hands each its string; the text then
 * animates and returns itself to the pool. Two seconds after Start, one is spawned at (1000, 1000,
 * 0).
 */
using PathologicalGames;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FloatingTextManager : MonoBehaviour
{
    public MyFloatingText floatingText;

    void Start()
    {
        StartCoroutine(CreateFirst());
    }

    IEnumerator CreateFirst()
    {
        yield return Yielders.Get(2);
        CreateFloatingText(new Vector3(1000, 1000, 0), "Quadevia");
    }

    public void CreateFloatingText(Vector3 _pos, string _content)
    {
        // The instance comes from the "FloatingText" pool, so that pool must exist before this
        // runs; no reference is kept after Show.
        MyFloatingText _tmpFloatingText = PoolManager.Pools["FloatingText"].Spawn(floatingText.transform, _pos, Quaternion.identity).GetComponent<MyFloatingText>();
        _tmpFloatingText.Show(_content);
    }

    IEnumerator TEST()
    {
        while (true)
        {
            yield return Yielders.Get(1);
            CreateFloatingText(new Vector3(0, 0, 0), "10\nx2");
        }
    }
}
