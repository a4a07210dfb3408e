/*
 * A rocket-launcher enemy built from two cube models: a fixed base and a turret that reuses a
 * single EnnRocket. The constructor places the turret and the rocket and batches both models.
 * gererCollision aims the turret at the hero, reloads and hands the hero to the rocket. Draw
 * renders the rocket, then the base, then the turret.
 */
using System.Collections.Generic;
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;

public class EnnLanceRocket {
	public const float SCALING = 0.13f;
	public const float DETECTION_RANGE = 11.0f;
	const int ROCKET_PARTICLE_DELAY = 13;
	private Texture2D cubeTexture;
	public VertexPositionNormalTexture[] _verticesAttache;
	public VertexPositionNormalTexture[] _vertices;
	public List<OptimizedCube> lstAttache = new List<OptimizedCube>();
	public List<OptimizedCube> lst = new List<OptimizedCube>();
	public Vector3 PositionAttache;
	public Vector3 Position;
	public float rot, rotAttache;
	BatchCubeDrawManage_InGame m_drawManager, m_drawManagerAttache;
	float resetRot;
	Vector3 resetPosition;
	Cue flyCue;
	EnnRocket rocket;
	int reloadCountDown;


	public EnnLanceRocket(Texture2D pCubeTexture, Vector3 position, float rotation, bool isFast) {
		cubeTexture = pCubeTexture;
		PositionAttache = position;
		// The angle is turned by π here and again by π in Draw, so the base is drawn at rotation +
		// 2π, which equals the passed rotation.
		rotAttache = rotation + MathH.PI;
		rot = rotAttache;
		// The turret sits 1.04 units from the base along rot + π/4 and 0.26 lower in Z. Reset
		// restores this position and this angle.
		Position = PositionAttache + new Vector3(1.04f * (float)Math.Cos(rot + MathH.PI * 0.25f), 1.04f * (float)Math.Sin(rot + MathH.PI * 0.25f), -0.26f);

		rocket = new EnnRocket(pCubeTexture, Position + new Vector3(0, 0, -0.78f), rot, isFast);
		rocket.ParticleStartDelayCountDown = ROCKET_PARTICLE_DELAY;

		resetPosition = Position;
		resetRot = rot;

		ConstructCube();
		ConstructCubeAttache();

		m_drawManager = new BatchCubeDrawManage_InGame(lst, pCubeTexture);
		m_drawManagerAttache = new BatchCubeDrawManage_InGame(lstAttache, pCubeTexture);
		lst = null;
		lstAttache = null;
	}

	public void Unload() {
		rocket.Unload();
		if (flyCue != null) {
			try {
				flyCue.Stop(AudioStopOptions.AsAuthored);
			} catch {
			}
			flyCue.Dispose();
			flyCue = null;
		}
	}

	public void Reset() {
		rot = resetRot;
		Position = resetPosition;
		try {
			flyCue.Stop(AudioStopOptions.AsAuthored);
			flyCue.Dispose();
			flyCue = null;
		} catch {
		}
	}

	/// <summary>
	/// Launch point: 1.17 ahead along rot, shifted 0.13 (SCALING) toward rot − π/2, at a fixed Z of
	/// 5.
	/// </summary>
	Vector3 CalculerPositionRocket() {
		return new Vector3(Position.X + 1.17f * (float)Math.Cos(rot),
			Position.Y + 1.17f * (float)Math.Sin(rot),
			5.0f)
			+ new Vector3(SCALING * (float)Math.Cos(rot + MathH.PI * -0.5f), SCALING * (float)Math.Sin(rot + MathH.PI * -0.5f), 0);
	}

	public bool gererCollision(HeroManager hero, RectangleF heroRect) {
		// The hero position is negated before the difference is taken. The angle is then clamped
		// so the turret never turns more than 0.2π from its start.
		float dX = -hero.m_currentPos.X - Position.X;
		float dY = -hero.m_currentPos.Y - Position.Y;
		rot = MathH.DistanceToRadiant(dX, dY);
		rot = MathH.clampRad(rot, resetRot - MathH.PI * 0.2f, resetRot + MathH.PI * 0.2f);
		// After an explosion, the rocket restarts at the current launch point and a 60-call reload
		// begins, during which the rocket is not given the hero. An idle rocket only follows the
		// aim.
		if (rocket.Exploded) {
			rocket.Reset();
			rocket.ParticleStartDelayCountDown = ROCKET_PARTICLE_DELAY;
			rocket.ChangeRocketStartPos(CalculerPositionRocket(), rot);
			reloadCountDown = 60;
		}
		else if (!rocket.Active) {
			rocket.ChangeRocketStartPos(CalculerPositionRocket(), rot);
		}
		if (reloadCountDown > 0) {
			reloadCountDown--;
		}
		else {
			rocket.gererCollision(hero, heroRect);
		}
		// Always reports no hit.
		return false;
	}

	private void ConstructCube() {
		Model currentModel = XNAGame.GameInst.editorData.Enn_LanceRocket;
		OptimizedModelMatrix omm = new OptimizedModelMatrix(currentModel);
		Vector3 sizeLocal = new Vector3(SCALING, SCALING, SCALING);
		lst = omm.GenererListeCubeOptimize(OptimizedCube.SETUP[OptimizedCube.SETUPTYPE_GAMECUBE], sizeLocal, new Vector3(0, 0, 0));
	}

	private void ConstructCubeAttache() {
		Model currentModel = XNAGame.GameInst.editorData.Enn_LanceRocket_Attache;
		OptimizedModelMatrix omm = new OptimizedModelMatrix(currentModel);
		Vector3 sizeLocal = new Vector3(SCALING, SCALING, SCALING);
		lstAttache = omm.GenererListeCubeOptimize(OptimizedCube.SETUP[OptimizedCube.SETUPTYPE_GAMECUBE], sizeLocal, new Vector3(0, 0, 0));
	}

	public void Draw(GraphicsDevice device, BasicEffect cubeEffect, Matrix view, Matrix projection) {
		rocket.Draw(device, cubeEffect, view, projection);

		cubeEffect.World = Matrix.CreateRotationZ(rotAttache + MathH.PI) * Matrix.CreateTranslation(PositionAttache);
		m_drawManagerAttache.Draw(device, cubeEffect, view, projection);

		cubeEffect.World = Matrix.CreateRotationZ(rot + MathH.PI) * Matrix.CreateTranslation(Position);
		m_drawManager.Draw(device, cubeEffect, view, projection);
		// Resets World so that later draws sharing the effect are not moved.
		cubeEffect.World = Matrix.Identity;
	}
}
