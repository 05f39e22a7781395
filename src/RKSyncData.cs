using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shared start offsets in seconds for music and the two voice takes, read by playback, seek and
/// stop.
/// </summary>
public class RKSyncData : MonoBehaviour
{
    public float musicDelay;
    public float voice1Delay;
    public float voice2Delay;
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }
}
