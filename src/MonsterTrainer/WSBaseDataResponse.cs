namespace MonsterTrainer
{
    public class WSBaseDataResponse
    {
        public bool isLoadedFromCache;
    }
}
