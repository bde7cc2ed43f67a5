// Stand-in for the game's GameCamera: the camera the player looks through.
using UnityEngine;

public class GameCamera : MonoBehaviour
{
    public static GameCamera instance;

    private void Awake()
    {
        instance = this;
    }
}
