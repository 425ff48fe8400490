// Effects over the GUI, drawn by the particles camera: coloured bursts, and hearts and keys that fly
// from a point to their counters (pooled SpriteParticleAnim).
using System.Collections.Generic;
using UnityEngine;

public class ParticlesManager : MonoBehaviour
{
	private static ParticlesManager instance = null;
	public static ParticlesManager Instance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType(typeof(ParticlesManager)) as ParticlesManager;
			}
			return instance;
		}
	}

	public Camera particlesCamera;
	public ParticleSystem burstParticles;
	/// <summary>Holds one child sprite per SpriteParticleAnim.SpriteType, in the enum's order.</summary>
	public SpriteParticleAnim spriteParticlePrefab;
	public Transform heartsTarget;
	public Transform keysTarget;

	readonly List<SpriteParticleAnim> spriteParticles = new List<SpriteParticleAnim>();

	public void ShowParticles(Color color, Vector3 pos, int count)
	{
		ParticleSystem.EmitParams emitParams = new ParticleSystem.EmitParams();
		emitParams.position = pos;
		emitParams.startColor = color;
		emitParams.applyShapeToPosition = true;
		burstParticles.Emit(emitParams, count);
	}

	public void ShowHeartsAnim(Vector3 pos, int count)
	{
		ShowSpriteParticles(SpriteParticleAnim.SpriteType.heart, pos, heartsTarget.position, count);
	}

	public void ShowKeysAnim(Vector3 pos, int count)
	{
		ShowSpriteParticles(SpriteParticleAnim.SpriteType.key, pos, keysTarget.position, count);
	}

	void ShowSpriteParticles(SpriteParticleAnim.SpriteType type, Vector3 from, Vector3 to, int count)
	{
		for (int i = 0; i < count; i++)
		{
			SpriteParticleAnim particle = GetFreeSpriteParticle();
			particle.SetSprite(type);
			particle.StartAnim(from, to);
		}
	}

	/// <summary>A particle that finished its flight (hidden) is used again; else a new one is made.</summary>
	SpriteParticleAnim GetFreeSpriteParticle()
	{
		for (int i = 0; i < spriteParticles.Count; i++)
		{
			if (!spriteParticles[i].gameObject.activeSelf)
			{
				return spriteParticles[i];
			}
		}

		SpriteParticleAnim particle = Instantiate(spriteParticlePrefab, transform);
		particle.Init();
		spriteParticles.Add(particle);
		return particle;
	}

	/// <summary>
	/// The point of the game camera's world seen at the same place of the screen by the particles
	/// camera, on this object's plane.
	/// </summary>
	public Vector3 MainWorldToCameraWorldPosition(Vector3 pos)
	{
		Vector3 screenPos = CameraMove.Instance.gameCamera.WorldToScreenPoint(pos);
		screenPos.z = transform.position.z - particlesCamera.transform.position.z;
		return particlesCamera.ScreenToWorldPoint(screenPos);
	}
}
