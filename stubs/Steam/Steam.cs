// Stand-in for the game's Steam layer: there is no Steam client here, so nothing sets instance and it is never active.
using UnityEngine;

public class Steam : MonoBehaviour
{
    public static Steam instance;
    public bool isActive;
    public string userid;
}
