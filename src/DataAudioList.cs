/*
 * Holds the game's audio clip groups behind one lazily loaded static instance.
 */
using UnityEngine;
using System.Collections.Generic;

public class DataAudioList : DataObject<DataAudioList>
{
    public ListAudioInGamePlay listAudioInGamePlay;
    public ListAudioInUi listAudioInUi;
    public List<AudioClip> listPlaybackFightBoss;

    private static DataAudioList instance;
    public static DataAudioList Instance
    {
        get
        {
            // The first read loads the asset named ListAudio; if that yields null, the next read
            // tries again.
            if (instance == null)
            {
                instance = LoadAsset("ListAudio");
            }
            return instance;
        }

        set
        {
            instance = value;
        }
    }
}
