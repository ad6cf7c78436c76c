// Stand-in of the standard-assets BlurEffect camera image effect: a plain component holding its setting, nothing is rendered.
using UnityEngine;

public class BlurEffect : MonoBehaviour
{
    public float blurSpread;
}
