
/// <summary>
/// Serializable record that pairs a string id with a DataDialogueList value.
/// </summary>
[System.Serializable]
public class DialogueInfo
{
    public string id;
    public DataDialogueList dialogue;
}
