using UnityEngine;

/// <summary>
/// Used for encapsulation of attributes of node objects
/// </summary>
public class SongNodeData : MonoBehaviour
{
    private SongData _songData;
    private Vector3 _nodeDefaultPosition;

    public SongData SongData
    {
        get { return _songData; }
        set { _songData = value; }
    }

    public Vector3 NodeDefaultPosition
    {
        get { return _nodeDefaultPosition; }
        set { _nodeDefaultPosition = value; }
    }
}
