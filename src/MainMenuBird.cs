/*
 * Bursts hair particles from a UI bird. ShootHair moves the particle system to the bird's screen
 * position, emits 30 particles, and recolours the newest ones with random colours from the
 * selected bird's hairColors. Activate and Deactivate toggle the parent object.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using TMPro;

public class MainMenuBird : MonoBehaviour {

	public GameObject hair;

	ParticleSystem.Particle[] m_Particles;

	void Deactivate() {
		transform.parent.gameObject.SetActive(false);
	}

	public void Activate() {
		transform.parent.gameObject.SetActive(true);
	}

	void Awake () {
		m_Particles = new ParticleSystem.Particle[300];
	}

	public void ShootHair() {

		// get the Ui element's position
		Vector3[] corners = new Vector3[4];
		GetComponent<RectTransform>().GetWorldCorners(corners);
		// The centre of the rect is the average of its four world corners.
		Vector2 middle = new Vector2(( corners[0].x + corners[1].x + corners[2].x + corners[3].x ) / 4, ( corners[0].y + corners[1].y + corners[2].y + corners[3].y ) / 4);

		// A null camera treats the corner positions as screen-space overlay coordinates. The
		// result is moved into world space with the main camera and lifted 0.3 units.
		hair.transform.position = Camera.main.ScreenToWorldPoint(RectTransformUtility.WorldToScreenPoint(null, middle)) + Vector3.up * 0.3f;

		int numParticlesAlive = hair.GetComponent<ParticleSystem>().GetParticles(m_Particles);

		hair.GetComponent<ParticleSystem>().startSpeed = 8f;
		hair.GetComponent<ParticleSystem>().Emit(30);
		StartCoroutine(SetHairColor());
	}


	private IEnumerator SetHairColor() {

		int numParticlesAlive = hair.GetComponent<ParticleSystem>().GetParticles(m_Particles);

		// Recolours up to the last 30 entries of the buffer; with 12 alive particles, i runs from
		// 11 down to 0. The buffer holds 300, which caps how many particles are read.
		for (int i = numParticlesAlive - 1; i >= numParticlesAlive - 30 && i >= 0; i--) {
			m_Particles[i].color = DataScript.instance.birds[DataScript.selectedBirdIndex].hairColors[Random.Range(0, DataScript.instance.birds[DataScript.selectedBirdIndex].hairColors.Length)];
		}

		hair.GetComponent<ParticleSystem>().SetParticles(m_Particles, numParticlesAlive);
		yield break;
	}

}
