// A plain stand-in for Dark Tonic's Master Audio (sound, not rebuilt): the scripts only import its namespace.
using UnityEngine;

namespace DarkTonic.MasterAudio
{
    public class MasterAudio : MonoBehaviour
    {
    }
}
