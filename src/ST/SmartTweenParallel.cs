/*
 * Starts every non-null child tween at once on the group's starter, and finishes when the last
 * child finishes by waiting on each child coroutine in turn. The StartCoroutine override activates
 * the starter's game object first, because a coroutine cannot start on an inactive object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ST{
    public class SmartTweenParallel:SmartTweenBase
    {
        public SmartTweenBase[] tweens;

        public SmartTweenParallel(SmartTweenBase[] tweens)
        {
            this.tweens = tweens;
        }

        public override IEnumerator GetRoutine()
        {
            var coroutines = new List<Coroutine>();
            foreach (var tween in tweens)
            {
                if (tween != null)
                {
                    // Each child runs on the group's starter, which replaces the child's own
                    // stored starter.
                    coroutines.Add(tween.StartCoroutine(starter));
                }
            }
            foreach (var coroutine in coroutines)
            {
                if (coroutine != null)
                {
                    // Waiting in list order is enough: waiting on a child that has already
                    // finished resumes at once.
                    yield return coroutine;
                }
            }
        }

        public override Coroutine StartCoroutine(MonoBehaviour newStarter = null)
        {
            starter = newStarter != null ? newStarter : starter;
            starter.gameObject.SetActive(true);
            return starter.StartCoroutine(routine);
        }
    }
}
