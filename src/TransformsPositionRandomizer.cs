/*
 * Shuffles world positions among the listed transforms, so each transform ends up at a spot that
 * one of them held before.
 */
using System.Collections.Generic;
using UnityEngine;

public class TransformsPositionRandomizer : MonoBehaviour
{
    public List<Transform> transforms;

    public void Run()
    {
        // With fewer than two transforms there is nothing to swap.
        if (transforms == null || transforms.Count < 2)
        {
            return;
        }

        List<Vector3> _positions = new List<Vector3>();
        for (int i = 0; i < transforms.Count; i++)
        {
            _positions.Add(transforms[i].position);
        }

        for (int i = _positions.Count - 1; i > 0; i--)
        {
            // Fisher-Yates shuffle: the integer Random.Range excludes its upper bound, so i + 1
            // lets an item keep its spot; with 3 items, i = 2 picks from 0 to 2.
            int _j = Random.Range(0, i + 1);
            Vector3 _tmp = _positions[i];
            _positions[i] = _positions[_j];
            _positions[_j] = _tmp;
        }

        for (int i = 0; i < transforms.Count; i++)
        {
            transforms[i].position = _positions[i];
        }
    }
}
