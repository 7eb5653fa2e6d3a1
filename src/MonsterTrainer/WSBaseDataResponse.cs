/*
 * Base for serializable responses, flagging whether the data came from cache.
 */
namespace MonsterTrainer
{
    [System.Serializable]
    public class WSBaseDataResponse
    {
        public bool isLoadedFromCache;
    }
}
