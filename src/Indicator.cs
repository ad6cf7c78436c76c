/*
 * Fades in a sprite as its parent nears the left or right screen edge and draws it at the opposite
 * edge, flipped according to the parent's rotation. For an edge distance d under 5, alpha is (5 -
 * d) / 4, so d 3 gives 0.5. The renderer switches on above 0.01 and off at or below it.
 */
using UnityEngine;

public class Indicator : MonoBehaviour {
	Transform parentTransform;
	Transform myTransform;
	SpriteRenderer myRenderer;
	bool hasRenderedLastFrame;

	public GameObject leafLeft, leafRight;
	Transform trLeft, trRight;

	Vector3 rightMostPos, leftMostPos;
	// Use this for initialization
	void Start () {
		parentTransform = gameObject.transform.parent.transform;
		myTransform = transform;
		myRenderer = gameObject.GetComponent<SpriteRenderer> ();

		trLeft = leafLeft.transform;
		trRight = leafRight.transform;

		// The edges are measured once here, so later changes to the screen or camera aren't seen.
		rightMostPos = Camera.main.ScreenToWorldPoint (new Vector3 (Screen.width, Screen.height * 0.5f, 0));
		leftMostPos = Camera.main.ScreenToWorldPoint (new Vector3 (0, Screen.height * 0.5f, 0));
	}
	
	// Update is called once per frame
	void Update () {
		Color col = myRenderer.color;
		col.a = 0;

		if (rightMostPos.x - parentTransform.position.x < 5) 
		{
			col.a = (5 - (rightMostPos.x - parentTransform.position.x)) / 4;
		}
		else if (parentTransform.position.x - leftMostPos.x < 5) 
		{
			col.a = (5 - (parentTransform.position.x - leftMostPos.x)) / 4;
		}

		myRenderer.color = col;
		// Once the sprite is hidden, Update returns before moving it.
		if (!hasRenderedLastFrame && col.a > 0.01f) 
		{
			hasRenderedLastFrame = true;
			myRenderer.enabled = true;
		} 
		else if (hasRenderedLastFrame && col.a <= 0.01f) 
		{
			hasRenderedLastFrame = false;
			myRenderer.enabled = false;
			return;
		}

		Vector3 pos = myTransform.position;
		Vector3 rot = myTransform.localEulerAngles;
		float fwdZ = parentTransform.eulerAngles.z;
		if (parentTransform.position.x > 0) 
		{
			if (fwdZ > 270 || fwdZ < 90) 
			{
				rot = Vector3.zero;
			}
			else 
			{
				rot = Vector3.forward * 180;
			}
			pos.x = leftMostPos.x + 0.35f;
			// On this side y follows the leaf that is further right; on the other side it follows
			// the leaf further left.
			pos.y = trRight.position.x > trLeft.position.x ? trRight.position.y : trLeft.position.y;
		}
		else 
		{
			if (fwdZ > 270 || fwdZ < 90) 
			{
				rot = Vector3.forward * 180;
			}
			else 
			{
				rot = Vector3.zero;
			}
			pos.x = rightMostPos.x - 0.35f;
			pos.y = trRight.position.x > trLeft.position.x ? trLeft.position.y : trRight.position.y;
		}
		myTransform.localEulerAngles = rot;
		myTransform.position = pos;

		// Dividing by the parent's x scale cancels it.
		myTransform.localScale = new Vector3(1.3f / parentTransform.localScale.x, 1.3f, 1.3f);
	}
}
