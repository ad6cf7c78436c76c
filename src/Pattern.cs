using UnityEngine;

/// <summary>
/// A pattern of circles (DataScript.patterns, run by DataScript.ExecutePattern from minimumStage on):
/// circle i comes delays[i] seconds after the one before, at positions[i] (x from -1 to 1 across the
/// screen width, y how far above the top); powerUps[i] (optional) makes it a power-up.
/// </summary>
[System.Serializable]
public class Pattern {
	public int minimumStage;
	public Vector2[] positions;
	public float[] delays;
	public bool[] powerUps;
}
