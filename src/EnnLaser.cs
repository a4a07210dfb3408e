/*
 * Runs a laser hazard along a straight grid line, from a start cell to the first cell whose
 * ACTION_Z layer exists. The constructor measures that span, builds a collision rectangle over it
 * and prepares a looping noise placed at its midpoint. It then builds four cube meshes (two
 * alternating beam segment sets, plus base models in on and off states) and drops the source lists
 * afterwards. Each frame, gererCollision advances the frame counter, handles hero contact and
 * adjusts the noise from the hero's distance. Draw uses Active, Exploded and that counter to
 * choose which meshes to show. Reset restores the spawn pose and fetches a new sound instance.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;

public class EnnLaser
{
    const float SPEED = 0.15f;
	const float TURN_SPEED = 0.035f;

	Texture2D cubeTexture;

	public VertexPositionNormalTexture[] _vertices1;
	public VertexPositionNormalTexture[] _vertices2;
	public VertexPositionNormalTexture[] _verticesBaseOn;
	public VertexPositionNormalTexture[] _verticesBaseOff;

	public Vector3 Position;
	public float rot;
	public bool Active = false;
	public bool Exploded = false;
	int flyTime = 0;

	public List<OptimizedCube> lst1 = new List<OptimizedCube>();
	public List<OptimizedCube> lst2 = new List<OptimizedCube>();
	public List<OptimizedCube> lstBaseOn = new List<OptimizedCube>();
	public List<OptimizedCube> lstBaseOff = new List<OptimizedCube>();
    
	BatchCubeDrawManage_InGame m_drawManager1;
	BatchCubeDrawManage_InGame m_drawManager2;
	BatchCubeDrawManage_InGame m_drawManagerBaseOn;
	BatchCubeDrawManage_InGame m_drawManagerBaseOff;

	float resetRot;
	Vector3 resetPosition;
	public int ParticleStartDelayCountDown = 0;
	Vector2 startPosition;
	Vector2 travelDirection;
	Vector2 endPosition;
	float detectionRange;

	int frameNum = 0;

	public EnnLaserGroup parentGroup = null;
	
	public RectangleF colRect;

	SoundEffectInstance seiNoise = null;
	AudioEmitter noiseEmitter = new AudioEmitter();
	AudioListener noiseListener = new AudioListener();
	Vector3 noisePosition;
	bool drawLaser = true;

	public EnnLaser(Texture2D pCubeTexture, Vector3 position, float rotation, Vector2 startPosition, Vector2 travelDirection, CubeInfo[,,] matrix)
	{
		 cubeTexture = pCubeTexture;
		 Position = position;
		 // Draw adds another π to this angle, so the rendered rotation is the given rotation plus
		 // 2.5π.
		 rot = rotation + MathH.PI * 1.5f;

		 // Shifts the base half a cell across the travel axis: horizontal travel raises Y and
		 // vertical travel shifts X. If both components are nonzero, both shifts apply.
		 if (travelDirection.X != 0)
		 {
			 Position.Y += 0.5f;
		 }
		 if (travelDirection.Y != 0)
		 {
			 Position.X += 0.5f;
		 }
		
		resetPosition = Position; resetRot = rot;
		this.startPosition = startPosition;
		this.travelDirection = travelDirection;
		this.endPosition = startPosition;
		// Walks from startPosition one direction step at a time, and the start cell itself is
		// tested first. If the start cell exists, endPosition equals startPosition. If
		// travelDirection is zero, or no existing cell lies ahead inside the matrix, the loop
		// either never ends or indexes out of range.
		while (!matrix[(int)endPosition.X, (int)endPosition.Y, BlockMatrix.ACTION_Z].existe)
		{
			endPosition += travelDirection;
		}
		// Example: start (10, 4), direction (1, 0), first existing cell at (15, 4). That gives
		// endPosition (15, 4) and detectionRange 6.
		detectionRange = (endPosition - startPosition).Length() + 1;

		if (travelDirection.X != 0)
		{
			// Continuing the example, the rectangle spans X from 9.75 to 16.25 (width 6.5) and is
			// one unit tall, centred on the shifted Position.Y.
			colRect = new RectangleF(MathH.lowest(startPosition.X, endPosition.X) - 0.25f, Position.Y - 0.5f, detectionRange + 0.5f, 1);
		}
		else
		{
			colRect = new RectangleF(Position.X - 0.5f, MathH.lowest(startPosition.Y, endPosition.Y) - 0.25f, 1, detectionRange + 0.5f);
		}

		resetSEINoise();
		ConstructCube();
		m_drawManager1 = new BatchCubeDrawManage_InGame(lst1, pCubeTexture);
		m_drawManager2 = new BatchCubeDrawManage_InGame(lst2, pCubeTexture);
		m_drawManagerBaseOn = new BatchCubeDrawManage_InGame(lstBaseOn, pCubeTexture);
		m_drawManagerBaseOff = new BatchCubeDrawManage_InGame(lstBaseOff, pCubeTexture);
		
		// The managers keep their own copies, so these public lists are null from here on.
		lst1 = null;
		lst2 = null;
		lstBaseOn = null;
		lstBaseOff = null;
	}

	/// <summary>
	/// The listener sits at the span midpoint at Z 5. gererCollision later moves the emitter to the
	/// hero and sets volume and pan.
	/// </summary>
	private void resetSEINoise()
	{
		seiNoise = XNAGame.GameInst.AudioManager.GetEnnLaserNoiseSEI();
		noiseEmitter = new AudioEmitter();
		noiseListener = new AudioListener();
		noisePosition = new Vector3((startPosition.X + endPosition.X) * 0.5f, (startPosition.Y + endPosition.Y) * 0.5f, 5);
		noiseListener.Position = noisePosition;
		seiNoise.IsLooped = true;
		seiNoise.Apply3D(noiseListener, noiseEmitter);
	}
	
	/// <summary>
	/// Only the first call plays the trigger sound; further calls do nothing until Reset clears
	/// Exploded.
	/// </summary>
	public void Explode()
	{
	    if (!Exploded)
	    {
		    Exploded = true;
		    XNAGame.GameInst.AudioManager.PlayEnnLaserTrigger();
	    }
	}

	/// <summary>
	/// Exceptions from Stop are swallowed so that Dispose still runs.
	/// </summary>
	public void Unload()
	{
		if (seiNoise != null)
	    {
		    try { seiNoise.Stop(); } catch { }
		    seiNoise.Dispose();
		    seiNoise = null;
	    }
	}

	public void StopSound()
	{
		Reset();
	}

	/// <summary>
	/// The catch also absorbs a null seiNoise, for example after Unload, so a new instance is
	/// always requested afterwards.
	/// </summary>
	public void Reset()
	{
		rot = resetRot;
        Position = resetPosition;
        Active = false;
        Exploded = false;
        flyTime = 0;
        try
        {
            seiNoise.Stop(); seiNoise.Dispose();
            seiNoise = null;
        }
        catch { }
        resetSEINoise();
	}

	/// <summary>
	/// Always returns false. Contact is tested only when the laser has exploded or belongs to a
	/// group. An exploded laser kills the hero even inside a group. An unexploded grouped laser
	/// asks the group to start its event instead.
	/// </summary>
	public bool gererCollision(HeroManager hero, RectangleF heroRect)
	{
		frameNum++;

		if (Exploded || parentGroup != null)
		{
			if (colRect.Intersects(heroRect))
			{
				if (Exploded)
				{
					hero.Die();
				}
				else
				{
					parentGroup.StartLaserEvent();
				}
			}
		}

		if (Exploded)
		{
			// The hero coordinates are negated and placed at Z 5, the same Z as noisePosition, so
			// dist measures distance in the XY plane only.
			Vector3 curHeroPos = new Vector3(-hero.m_currentPos.X, -hero.m_currentPos.Y, 5);
			float dist = (curHeroPos - noisePosition).Length();

			if (dist > 30)
			{
			    drawLaser = false;
				if (seiNoise.State == SoundState.Playing)
				{
					seiNoise.Pause();
			    }
			}
			else
			{
			    drawLaser = true;
				// Volume falls linearly to zero at 30 units: dist 15 gives 0.5. Pan is the X
				// offset divided by distance, so a hero 6 units to the right at distance 10 gives
				// pan 0.6.
				seiNoise.Volume = 1 - dist / 30f;
                noiseEmitter.Position = curHeroPos;
                float sideVel = curHeroPos.X - noisePosition.X;
                seiNoise.Pan = MathH.clamp(sideVel / dist, -1, 1);
				
				if (seiNoise.State == SoundState.Stopped)
				{
					seiNoise.Play();
			    }
				if (seiNoise.State == SoundState.Paused)
				{
					seiNoise.Resume();
				}
			}
		}
	    return false;
	}

	/// <summary>
	/// One beam segment is built per whole unit from 0 up to the span length, inclusive, at
	/// model-space Y = j. Even j go to lst1 and odd j go to lst2. With a span of 5, lst1 gets 0, 2,
	/// 4 and lst2 gets 1, 3, 5.
	/// </summary>
	private void ConstructCube()
	{
		Model m = XNAGame.GameInst.editorData.Enn_Laser;
		OptimizedModelMatrix optMatrix = new OptimizedModelMatrix(m);

		Vector3 scaling = new Vector3(1f / 6f, 1f / 6f, 1f / 6f);


		for (int j = 0; j <= (endPosition - startPosition).Length(); j++)
		{
			if (j % 2 == 0)
			{
				lst1.AddRange(optMatrix.GenererListeCubeOptimize(OptimizedCube.SETUP[OptimizedCube.SETUPTYPE_GAMECUBE], scaling, new Vector3(0, j, 0)));
			}
			else
			{
				lst2.AddRange(optMatrix.GenererListeCubeOptimize(OptimizedCube.SETUP[OptimizedCube.SETUPTYPE_GAMECUBE], scaling, new Vector3(0, j, 0)));
			}
		}
		
		// Bases are squashed to 0.1 in Y. topHalfY = 0.5 − 0.2 + 0.001 = 0.301 and
		// offTopLaserHalfY = 0.201. So one base sits at −0.301, and a Y-flipped copy sits at span
		// length + 0.201.
		scaling.Y = 0.1f;
		float topHalfY = 0.5f - scaling.Y * 2f + 0.001f;
		float offTopLaserHalfY = topHalfY - scaling.Y;

		m = XNAGame.GameInst.editorData.Enn_LaserBase_On;
		optMatrix = new OptimizedModelMatrix(m);
		lstBaseOn.AddRange(optMatrix.GenererListeCubeOptimize(OptimizedCube.SETUP[OptimizedCube.SETUPTYPE_GAMECUBE], scaling, new Vector3(0, -topHalfY, 0)));
		m = m.CreateFlipY();
		optMatrix = new OptimizedModelMatrix(m);
		optMatrix.CalculerOmbres();
		lstBaseOn.AddRange(optMatrix.GenererListeCubeOptimize(OptimizedCube.SETUP[OptimizedCube.SETUPTYPE_GAMECUBE], scaling, new Vector3(0, (endPosition - startPosition).Length() + offTopLaserHalfY, 0)));

		m = XNAGame.GameInst.editorData.Enn_LaserBase_Off;
		optMatrix = new OptimizedModelMatrix(m);
		lstBaseOff.AddRange(optMatrix.GenererListeCubeOptimize(OptimizedCube.SETUP[OptimizedCube.SETUPTYPE_GAMECUBE], scaling, new Vector3(0, -topHalfY, 0)));
		m = m.CreateFlipY();
		optMatrix = new OptimizedModelMatrix(m);
		optMatrix.CalculerOmbres();
		lstBaseOff.AddRange(optMatrix.GenererListeCubeOptimize(OptimizedCube.SETUP[OptimizedCube.SETUPTYPE_GAMECUBE], scaling, new Vector3(0, (endPosition - startPosition).Length() + offTopLaserHalfY, 0)));
	}
	
    /// <summary>
    /// Inactive lasers show only the off base. An active, unexploded laser switches base every 5
    /// frames: frames 0–4 off, 5–9 on. An exploded laser shows the off base plus both beam sets.
    /// </summary>
    public void Draw(GraphicsDevice device, BasicEffect cubeEffect, Matrix view, Matrix projection)
    {
		cubeEffect.World = Matrix.CreateRotationZ(rot + MathH.PI) * Matrix.CreateTranslation(Position);
		if (!Active)
		{
			m_drawManagerBaseOff.Draw(device, cubeEffect, view, projection);
		}
		else if (!Exploded)
		{
		    if ((frameNum / 5) % 2 == 0)
		    {
		        m_drawManagerBaseOff.Draw(device, cubeEffect, view, projection);
		    }
	        else
	        {
		        m_drawManagerBaseOn.Draw(device, cubeEffect, view, projection);
	        }
		}
		else
		{
			m_drawManagerBaseOff.Draw(device, cubeEffect, view, projection);

			// Swapping the travel components gives an offset perpendicular to travel. Its size is
			// 0.03 × cos(2 × frameNum), and the two beam sets are pushed in opposite directions so
			// they jitter against each other.
			Vector3 farUp = new Vector3(travelDirection.Y * (float)Math.Cos(frameNum / 0.5f), travelDirection.X * (float)Math.Cos(frameNum / 0.5f), 0);
			farUp *= 0.03f;
			Vector3 otherFarUp = -farUp;

			cubeEffect.World = Matrix.CreateRotationZ(rot + MathH.PI) * Matrix.CreateTranslation(Position + farUp);
			m_drawManager1.Draw(device, cubeEffect, view, projection);

			cubeEffect.World = Matrix.CreateRotationZ(rot + MathH.PI) * Matrix.CreateTranslation(Position + otherFarUp);
			m_drawManager2.Draw(device, cubeEffect, view, projection);
		}
		// Resets World so later draws sharing cubeEffect do not inherit this laser's transform.
		cubeEffect.World = Matrix.Identity;
    }
}
