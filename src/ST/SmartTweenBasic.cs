/*
 * Holds the start and end values for typed tweens and runs the tween's routine as a coroutine on a
 * host MonoBehaviour.
 */
using UnityEngine;

namespace ST{
    public abstract class SmartTweenBasic<T2> : SmartTweenBase
    {
        public T2 fromValue;
        public T2 toValue;

        protected SmartTweenBasic()
        {

        }

        public override Coroutine StartCoroutine(MonoBehaviour newStarter = null)
        {
            starter = newStarter != null ? newStarter : starter;
            // Unity cannot start coroutines on an inactive object, so the host is activated first;
            // with no host given or stored, this line throws.
            starter.gameObject.SetActive(true);
            return starter.StartCoroutine(routine);
        }
    }
}
