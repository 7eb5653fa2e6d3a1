/*
 * Relays the Explode animation event to the minion controller.
 */
using UnityEngine;

public class Monster26MinionAnimationEventTrigger : MonoBehaviour
{
    public Monster26MinionController monster;

	public void Explode()
    {
        monster.OnAnimExplodeFinised();
    }
}
