/*
 * Drops letters of a configured event word. Install runs only once. It normalises the word into a
 * character array and turns the percentage drop rates into fractions. CreateItemWordEvent does
 * nothing until then. After that it rolls the boss or magic-chest rate, spawns an item from the
 * "Items" pool, gives it a random letter of the word and installs it near the drop point.
 */
using UnityEngine;
using PathologicalGames;
using MonsterTrainer;

public class WordEventManager : MonoBehaviour
{
    public ItemWordEventController itemWordEventPrefab;

    private float itemDropRateFromMagicChest;
    private float itemDropRateFromBoss;
    private char[] arrayWordEvent;
    private string wordEvent;

    private bool isInstalled;

    public void Install(string _word, float _percentDropRateFromMagicChest, float _percentDropRateFromBoss)
    {
        if (string.IsNullOrEmpty(_word))
        {
            return;
        }

        if (!isInstalled)
        {
            // Upper-cases the word and removes spaces, so "Happy New" becomes the letters
            // HAPPYNEW. Repeated letters stay in the array, so in "APPLE" the letter P is picked 2
            // times in 5.
            wordEvent     = _word.ToUpper();
            wordEvent     = wordEvent.Replace(" ", string.Empty);
            arrayWordEvent = wordEvent.Trim().ToCharArray();
            // A rate of 25 becomes 0.25.
            itemDropRateFromMagicChest = _percentDropRateFromMagicChest / 100.0f;
            itemDropRateFromBoss = _percentDropRateFromBoss / 100.0f;

            isInstalled   = true;
        }
    }

    public void CreateItemWordEvent(Vector3 _pos, bool _isBoss)
    {
        if (!isInstalled)
        {
            return;
        }

        if (itemWordEventPrefab == null)
        {
            return;
        }

        float percent = 0.0f;

        if (_isBoss)
        {
            percent = itemDropRateFromBoss;
        }
        else
        {
            percent = itemDropRateFromMagicChest;
        }

        // A rate of 0 never drops because of the first check. A rate of 1 or more always drops,
        // since the float roll is at most 1.
        if (percent > 0 && UnityEngine.Random.Range(0.0f, 1.0f) <= percent)
        {
            Vector3 position = _pos;
            position.x      += Random.Range(-1.0f, 1.0f);
            position.y      += Random.Range(-1.0f, 1.0f);

            // The item is spawned at _pos, while the position jittered by up to one unit on x and
            // y is what gets passed to Install.
            var itemTransform = PoolManager.Pools["Items"].Spawn(itemWordEventPrefab.gameObject.transform, _pos, Quaternion.identity);
            ItemWordEventController itemController = itemTransform.GetComponent<ItemWordEventController>();
            // The integer overload excludes the upper bound, so the index is always from 0 to
            // Length − 1.
            int indexWord = UnityEngine.Random.Range(0, arrayWordEvent.Length);
            itemController.SetWordInfo(arrayWordEvent[indexWord].ToString());
            itemController.Install(position, GamePlayManager.instance.itemManager.colliderNeedToCheck);
        }
    }
}
