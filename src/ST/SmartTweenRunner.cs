/*
 * Creates, on first use, one persistent MonoBehaviour with no behavior of its own. Tweens use it
 * as their default coroutine host, so they can run without a scene object being supplied and keep
 * running across scene loads.
 */
using UnityEngine;

namespace ST.Util{
    public class SmartTweenRunner : MonoBehaviour
    {
        private static SmartTweenRunner instance;

        public static SmartTweenRunner Instance
        {
            get
            {
                if (instance == null)
                {
                    var go = new GameObject("SmartTweenRunner");
                    DontDestroyOnLoad(go);
                    instance = go.AddComponent<SmartTweenRunner>();
                }
                return instance;
            }
        }
    }
}
