// Stand-in of a camera blur image effect: a plain component holding its setting, nothing is rendered.
using UnityEngine;

public class Blur : MonoBehaviour
{
    public float blurSize;
}
