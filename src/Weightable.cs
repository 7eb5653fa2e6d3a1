/*
 * Base class for weighted entries, with a roulette pick over a list by weight.
 */
using UnityEngine;
using System.Collections.Generic;


    public class Weightable
    {
        public float weight;

        public static T Randomize<T>(List<T> items) where T : Weightable
        {
            T winner = default(T);

            var totalWeight = 0f;
            items.ForEach(item => totalWeight += item.weight);


            // For example, weights 1 and 3 give a total of 4. A roll of 2.5 leaves 1.5 after the
            // first item and then -1.5, so the second item wins. An empty list returns default,
            // and all-zero weights pick the first item.
            var random = Random.Range(0, totalWeight);

            foreach (var item in items)
            {
                random -= item.weight;
                if (random <= 0)
                {
                    winner = item;
                    break;
                }
            }
            return winner;
        }
    }
