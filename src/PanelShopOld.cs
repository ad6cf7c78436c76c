/*
 * Runs a shop panel that, while UIStatus is on, paints single pixels of whatever collider the
 * pointer hits, pans the main camera sideways with one finger and zooms it with two. SetUIStatus
 * slides and fades the panel in or out with LeanTween, and the fade-out's completion calls
 * OnAnimationFinish to hide it. SetColor picks the paint colour and, through SetStatus, shows the
 * matching marker in images. Update runs the pinch every frame, but dragging and camera easing
 * only run when the pointer hits nothing. wasDrawing stops a touch that started by painting from
 * panning the camera.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PanelShopOld : MonoBehaviour
{
    public Color selectedColor = Color.white;
    public GameObject leafTexture;

    Renderer leafRenderer;
    RectTransform myRT;
    CanvasGroup myGroup;

	Canvas myCanvas;
	public Sprite leafSprite;
    public GameObject[] images;

    Camera cam;
    Transform camTransform;
    /// <summary>
    /// Target that Update eases the camera toward; it starts at (0, 0, -10).
    /// </summary>
    Vector3 camTargetPos = Vector3.back * 10;

    public bool UIStatus;

    public float orthoZoomSpeed = 0.05f;
    /// <summary>
    /// Orthographic size that DoPinch moves and eases the camera toward.
    /// </summary>
    private float sizeTarget;

    /// <summary>
    /// Set by painting and cleared at each touch Began, so a stroke that began on a surface never
    /// pans.
    /// </summary>
    private bool wasDrawing;

    void Awake()
    {
        myGroup = GetComponent<CanvasGroup>();
        myCanvas = GetComponent<Canvas>();
        myRT = GetComponent<RectTransform>();
        camTransform = Camera.main.transform;

        leafRenderer = leafTexture.GetComponent<Renderer>();

        // Needs images to be assigned, because SetStatus(0) reads images[0].
        SetColor("VANILLA");
        cam = Camera.main.GetComponent<Camera>();
        sizeTarget = cam.orthographicSize;
        ColorScript.instance.SetColors();

        LeanTween.cancel(gameObject);
    }

	void Update()
	{
        if (UIStatus == false) return;

        DoPinch();

        // With two or more touches only zoom runs: no painting and no panning.
        if (Input.touchCount > 1) return;

        RaycastHit hit;
		// Moves the camera about five times the frame time of the remaining distance each frame,
		// roughly 8% at 60 fps.
		if (!Physics.Raycast (cam.ScreenPointToRay (Input.mousePosition), out hit)) {
			DoDrag ();
			camTransform.position = Vector3.Lerp (camTransform.position, camTargetPos, Time.deltaTime * 5);
			return;
		}
		Renderer rend = hit.transform.GetComponent<Renderer>();
		MeshCollider meshCollider = hit.collider as MeshCollider;

		// Turns the 0..1 hit UV into pixel coordinates, truncated by the int cast; UV (0.5, 0.25)
		// on a 256x256 texture gives pixel (128, 64).
		Texture2D tex = rend.material.mainTexture as Texture2D;
		Vector2 pixelUV = hit.textureCoord;
		pixelUV.x *= tex.width;
		pixelUV.y *= tex.height;
		tex.SetPixel ((int)pixelUV.x,(int)pixelUV.y, selectedColor);
		// Apply uploads the whole texture each frame that the pointer is over a surface.
		tex.Apply ();

        // Blocks camera panning until the next touch begins.
        wasDrawing = true;
	}

    /// <summary>
    /// Strings not matched by a case leave the colour and the marker images unchanged.
    /// </summary>
    public void SetColor(string colorString)
    {
        switch (colorString) {
        case "VANILLA":
            selectedColor = ColorScript.vanilla;
            SetStatus(0);
            break;
        case "CYAN":
                selectedColor = new Color32(73, 213, 205, 255);
                SetStatus(1);
            break;
        case "OCEAN":
                selectedColor = new Color32(60, 190, 143, 255);
                SetStatus(2);
            break;
        case "LAVENDER":
                selectedColor = new Color32(201, 101, 218, 255);
                SetStatus(3);
            break;
        case "CRIMSON":
                selectedColor = new Color32(238, 87, 118, 255);
                SetStatus(4);
                break;
        }
    }

    public void ResetTexture()
    {
    }

    public void SaveAsSprite()
    {
    }

    public void MoveGuiElement(Vector2 position)
    {
        myRT.anchoredPosition = position;
    }

    public void SetAlpha(float val)
    {
        myGroup.alpha = val;
    }

    /// <summary>
    /// Called when the fade-out tween in SetUIStatus completes.
    /// </summary>
    public void OnAnimationFinish()
    {
        myCanvas.enabled = false;
        GetComponent<UnityEngine.UI.GraphicRaycaster>().enabled = false;
        leafTexture.SetActive(false);
    }

    public void SetUIStatus(bool status)
    {
        UIStatus = status;

        // Clears running tweens so opposite slide and fade tweens don't fight when the status
        // flips quickly.
        LeanTween.cancel(gameObject);


        if (status)
        {

            leafTexture.SetActive(true);
            ColorScript.instance.SetColors();

			Camera.main.GetComponent<MainCamera> ().SetTargetY (0);
			// Starts 250 units below and transparent, then slides to zero over 0.75 s while fading
			// to 1 over 0.5 s.
			myRT.anchoredPosition = (Vector2.up*-250);
            myGroup.alpha = 0;
            myCanvas.enabled = true;
            GetComponent<UnityEngine.UI.GraphicRaycaster>().enabled = true;
            LeanTween.move(GetComponent<RectTransform>(), Vector3.zero, 0.75f).setEase(LeanTweenType.easeOutCubic);
            LeanTween.value(gameObject, new System.Action<float>(SetAlpha), myGroup.alpha, 1f, 0.5f).setEase(LeanTweenType.easeOutCubic);
            LeanTween.color(leafTexture, Color.white, 0.5f).setEase(LeanTweenType.easeOutCubic);
            DataScript.panelCurrent = gameObject;

        }
        else
        {

            GetComponent<UnityEngine.UI.GraphicRaycaster>().enabled = false;
			// Raycaster goes off at once so the panel takes no input while it slides 350 units
			// down and fades.
			LeanTween.move(GetComponent<RectTransform>(), Vector3.down*350, 0.75f).setEase(LeanTweenType.easeOutCubic);
            LeanTween.value(gameObject, new System.Action<float>(SetAlpha), myGroup.alpha, 0, 0.5f).setEase(LeanTweenType.easeOutCubic).setOnComplete(OnAnimationFinish);
            // Color.white - Color.black is (1, 1, 1, 0), so the leaf fades to transparent white.
            LeanTween.color(leafTexture, Color.white - Color.black, 0.5f).setEase(LeanTweenType.easeOutCubic);
            DataScript.panelLast = gameObject;
        }
    }

    /// <summary>
    /// Expects images to hold at least five entries and index to be 0..4.
    /// </summary>
    public void SetStatus(int index)
    {
        for(int i = 0; i < 5; i++)
        {
            if (i != index)
            {
                images[i].SetActive(false);
            }
        }
        images[index].SetActive(true);
    }

    void DoDrag()
    {
        if (Input.touchCount==1)
        {
            Touch touchZero = Input.GetTouch(0);
            if (touchZero.phase == TouchPhase.Began)
            {
                wasDrawing = false;
                // When the target still sits at x 0, it first takes the camera's current position.
                if (camTargetPos.x == 0) camTargetPos = camTransform.position;
            }
            if (touchZero.phase == TouchPhase.Moved && wasDrawing == false)
            {
                // Pan is 20 times the fraction of screen width moved, times the ortho size: 54 px
                // on a 1080 px screen at size 5 moves 20 × 0.05 × 5 = 5 units, against the finger.
                camTargetPos -= new Vector3(20f * (touchZero.deltaPosition.x / Screen.width) * cam.orthographicSize, 0, 0);
                // While dragging, the target may reach ±9 units; after release it springs back
                // within ±6. Both clamps reset y to 0 and z to -10.
                if (camTargetPos.x > 9f)
                {
                    camTargetPos = new Vector3(9, 0, -10);
                }
                else if (camTargetPos.x < -9f)
                {
                    camTargetPos = new Vector3(-9, 0, -10);
                }
            }
        }else if (Input.touchCount == 0)
        {
            if (camTargetPos.x > 6)
            {
                camTargetPos = new Vector3(6, 0, -10);
            }
            else if (camTargetPos.x < -6)
            {
                camTargetPos = new Vector3(-6, 0, -10);
            }
        }
    }

    void DoPinch()
    {
        if (Input.touchCount == 2)
        {
            // Store both touches.
            Touch touchZero = Input.GetTouch(0);
            Touch touchOne = Input.GetTouch(1);

            // Find the position in the previous frame of each touch.
            Vector2 touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
            Vector2 touchOnePrevPos = touchOne.position - touchOne.deltaPosition;

            // Find the magnitude of the vector (the distance) between the touches in each frame.
            float prevTouchDeltaMag = (touchZeroPrevPos - touchOnePrevPos).magnitude;
            float touchDeltaMag = (touchZero.position - touchOne.position).magnitude;

            // Find the difference in the distances between each frame.
            float deltaMagnitudeDiff = prevTouchDeltaMag - touchDeltaMag;

            // Fingers closing raise the size and zoom out: a gap shrinking from 300 to 280 px adds
            // 20 × 0.05 = 1.
            sizeTarget += deltaMagnitudeDiff * orthoZoomSpeed;

            // During a pinch the size may reach 0.6..6; otherwise it is pulled back into 0.85..5,
            // so overshoot snaps back.
            sizeTarget = Mathf.Max(sizeTarget, 0.6f);
            sizeTarget = Mathf.Min(sizeTarget, 6);
        }else
        {
            sizeTarget = Mathf.Max(sizeTarget, 0.85f);
            sizeTarget = Mathf.Min(sizeTarget, 5);
		}
			
        cam.orthographicSize = Mathf.Lerp(cam.orthographicSize, sizeTarget, Time.deltaTime * 5);
    }
}
