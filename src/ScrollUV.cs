/*
 * Scrolls the object's main texture horizontally every frame at a frame-rate-independent speed.
 */
using UnityEngine;

public class ScrollUV : MonoBehaviour {
    void Update () {
        MeshRenderer mr = GetComponent<MeshRenderer>();
        Material mt = mr.material;
        var offset = mt.mainTextureOffset;
        // Dividing frame time by 10 moves the offset 0.1 per second, e.g. 0.016 s adds 0.0016.
        offset.x += Time.deltaTime / 10;
        mt.mainTextureOffset = offset;
    }
}
