/*
 * Keeps a fixed pool of up to 1500 cube-shaped particles and renders them as textured triangle
 * lists. The constructor builds one 36-vertex cube mesh and copies it into every slot of a large
 * vertex array. The Add…Particles methods spawn bursts that start on a shell around a point and
 * move outward, and AddParticle puts each one into a free pool slot. Tick must run each frame
 * before Draw: it ages and moves particles, then packs the active ones' vertices at the front of
 * _vertices and records their count. Draw submits only that packed prefix, in chunks.
 */
using System;
using Microsoft.Xna;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;


public class ParticleManager
{
    /// <summary>
    /// Pool capacity. When every slot is active, AddParticle drops new particles without error. It
    /// also sizes _vertices at 1500 × 36 = 54,000 vertices.
    /// </summary>
    const int MAX_PARTICLE = 1500;
    /// <summary>
    /// One pool entry. Direction is a per-tick displacement, not a unit vector, and
    /// RemainingLifeTime counts the Tick calls left.
    /// </summary>
    public struct Particle
    {
        public bool IsActive;
        public Vector3 Position;
        public Vector3 Direction;
        public int RemainingLifeTime;
    }
    public const float SMALL_PARTICLE_SIZE = 0.155f;
    public const float BIG_PARTICLE_SIZE = 0.45f;
    public const float PARTICLESPEED_ENNROCKETEXPLOSION = 0.75f;
    public const float PARTICLESPEED_POWERUP = 1f;
    public const float PARTICLESPEED_BIGEXPLOSION = 2;
    Particle[] _particles = new Particle[MAX_PARTICLE];
    /// <summary>
    /// One cube centered on the origin: 6 faces × 2 triangles × 3 vertices = 36. The constructor
    /// fills it once through AddCube.
    /// </summary>
    public VertexPositionNormalTexture[] _verticesTemplate = new VertexPositionNormalTexture[36];
    /// <summary>
    /// One 36-vertex block per pool slot. After a Tick, only the first currentActiveParticle blocks
    /// hold live positions.
    /// </summary>
    public VertexPositionNormalTexture[] _vertices = new VertexPositionNormalTexture[MAX_PARTICLE * 36];
    Texture2D cubeTexture;
    /// <summary>
    /// Number of active particles that the last Tick packed. Draw derives its vertex count from
    /// this value.
    /// </summary>
    int currentActiveParticle;

    /// <summary>
    /// Ring position where AddParticle starts looking for a free slot, so each search resumes after
    /// the last slot it filled.
    /// </summary>
    int nextParticle;

    public const int SQUARE_PIXEL_WIDTH = 16;
    public const int SQUARE_PIXEL_HEIGHT = 16;
    /// <summary>
    /// Atlas grid of 100 tiles across and 50 down, so each tile spans 0.01 in u and 0.02 in v.
    /// </summary>
    public const int MASTER_TEX_WIDTH = 100;
    public const int MASTER_TEX_HEIGHT = 50;
    public const float TEX_X_MULT = 1.0f / MASTER_TEX_WIDTH;
    public const float TEX_Y_MULT = 1.0f / MASTER_TEX_HEIGHT;
    /// <summary>
    /// Inset that initTexCoords applies to every tile edge.
    /// </summary>
    public const float BORDER_WIDTH = 0.00055555557f;
    public const float BORDER_HEIGHT = 0.0011111111f;



    /// <summary>
    /// cid selects the atlas tile for all six faces. particleSize is a half-extent, so the cube
    /// edge is twice it (0.155 gives 0.31).
    /// </summary>
    public ParticleManager(Texture2D pCubeTexture, short cid, float particleSize)
    {
        this.cubeTexture = pCubeTexture;
        int i = 0;
        AddCube(Vector3.Zero,
                new Vector3(particleSize, particleSize, particleSize),
                ref i, true, true, true, true, true, true, cid, cid, cid, cid, cid, cid);

        // This copies the whole template into every block, which sets normals and texture
        // coordinates once. Tick rewrites only positions, so this copy must happen before the
        // first Tick.
        for (int j = 0; j < MAX_PARTICLE; j++)
        {
            for (int k = 0; k < 36; k++)
            {
                _vertices[j * 36 + k] = _verticesTemplate[k];
            }
        }
    }

    /// <summary>
    /// Pitch and roll each step by 0.15 × MathH.PI below 2 × MathH.PI, which gives 14 values each,
    /// so 14 × 14 = 196 calls to AddParticle.
    /// </summary>
    public void AddPowerUpPickupParticles(Vector3 centerOfEffect, float particleSpeed)
    {
        for (float r2 = 0; r2 < MathH.PI * 2; r2 += MathH.PI * 0.15f)
        {
            for (float r3 = 0; r3 < MathH.PI * 2; r3 += MathH.PI * 0.15f)
            {
                var matrix = Matrix.CreateFromYawPitchRoll(0, r2, r3);
                // Rotating the up vector by pitch r2 and roll r3 gives the outward direction. Yaw
                // stays 0.
                var dir = Vector3.Transform(new Vector3(0, 1, 0), matrix);
                dir.Normalize();

                // Particles start on a shell of radius 0.5 around the center, not at the center
                // itself.
                var pos = centerOfEffect + dir * 0.5f;
                // The base per-tick step is about 0.3 units with ±5% jitter. With particleSpeed 2,
                // a particle moves about 0.6 units per Tick.
                dir *= 0.3f * MathH.RandomFloat(0.95f, 1.05f);

                AddParticle(pos, dir * particleSpeed, 8 + MathH.RandomInt(0, 20));
            }
        }
    }

    /// <summary>
    /// Steps of 0.75 × MathH.PI give 0, 0.75 and 1.5 before passing 2, so 3 × 3 = 9 particles. Each
    /// velocity also gets a further random 0.8–1.2 factor.
    /// </summary>
    public void AddRocketExplosionParticles(Vector3 centerOfEffect, float particleSpeed)
    {
        for (float r2 = 0; r2 < MathH.PI * 2; r2 += MathH.PI * 0.75f)
        {
            for (float r3 = 0; r3 < MathH.PI * 2; r3 += MathH.PI * 0.75f)
            {
                var matrix = Matrix.CreateFromYawPitchRoll(0, r2, r3);
                var dir = Vector3.Transform(new Vector3(0, 1, 0), matrix);
                dir.Normalize();

                var pos = centerOfEffect + dir * 0.5f;
                dir *= 0.3f * MathH.RandomFloat(0.95f, 1.05f);

                AddParticle(pos, dir * particleSpeed * MathH.RandomFloat(0.8f, 1.2f), 8 + MathH.RandomInt(0, 12));
            }
        }
    }

    /// <summary>
    /// Uses the same 196-direction grid as the power-up burst, plus an extra 0.8–1.2 speed factor
    /// and longer lifetimes built from RandomInt(10, 30).
    /// </summary>
    public void AddHeroDeathParticles(Vector3 centerOfEffect, float particleSpeed)
    {
        for (float r2 = 0; r2 < MathH.PI * 2; r2 += MathH.PI * 0.15f)
        {
            for (float r3 = 0; r3 < MathH.PI * 2; r3 += MathH.PI * 0.15f)
            {
                var matrix = Matrix.CreateFromYawPitchRoll(0, r2, r3);
                var dir = Vector3.Transform(new Vector3(0, 1, 0), matrix);
                dir.Normalize();

                var pos = centerOfEffect + dir * 0.5f;
                dir *= 0.3f * MathH.RandomFloat(0.95f, 1.05f);

                AddParticle(pos, dir * particleSpeed * MathH.RandomFloat(0.8f, 1.2f), 8 + MathH.RandomInt(10, 30));
            }
        }
    }

    public void Tick()
    {
        #region activeate particles
        for (int i = 0; i < MAX_PARTICLE; i++)
        {
            if (_particles[i].IsActive)
            {
                // Lifetime is decremented before the check. A particle added with lifetime 1 is
                // therefore deactivated on its first Tick without moving or being drawn. Lifetime
                // 8 is drawn after 7 Ticks.
                _particles[i].RemainingLifeTime--;

                if (_particles[i].RemainingLifeTime <= 0)
                {
                    _particles[i].IsActive = false;
                    continue;
                }

                _particles[i].Position += _particles[i].Direction;

            }
        }
        #endregion

        #region fill vertex buffer
        // Active particles are packed without gaps: the k-th active slot goes to vertex block k,
        // whatever its pool index, so Draw can submit one contiguous range. Blocks past the count
        // keep stale positions but are not drawn.
        currentActiveParticle = 0;

        for (int i = 0; i < MAX_PARTICLE; i++)
        {
            if (_particles[i].IsActive)
            {
                int n = currentActiveParticle * 36;
                for (int j = 0; j < 36; j++)
                {
                    // Only the position changes. The normal and texture coordinate copied in the
                    // constructor stay valid because every block holds the same cube.
                    _vertices[n].Position.X = _verticesTemplate[j].Position.X + _particles[i].Position.X;
                    _vertices[n].Position.Y = _verticesTemplate[j].Position.Y + _particles[i].Position.Y;
                    _vertices[n].Position.Z = _verticesTemplate[j].Position.Z + _particles[i].Position.Z;
                    n++;
                }

                currentActiveParticle++;
            }
        }
        #endregion
    }

    /// <summary>
    /// Checks at most MAX_PARTICLE slots in ring order from nextParticle, wrapping with i %
    /// MAX_PARTICLE. For example, from 1499 it checks 1499, then 0, 1 and so on. A new particle is
    /// not drawn until the next Tick, and that Tick first ages and moves it.
    /// </summary>
    public void AddParticle(Vector3 Position, Vector3 Direction, int RemainingLifeTime)
    {
        for (int i = nextParticle; i < nextParticle + MAX_PARTICLE; i++)
        {
            int n = i % MAX_PARTICLE;
            if (!_particles[n].IsActive)
            {
                _particles[n].IsActive = true;
                _particles[n].Position = Position;
                _particles[n].Direction = Direction;
                _particles[n].RemainingLifeTime = RemainingLifeTime;
                // n + 1 can equal MAX_PARTICLE. The modulo in the next search wraps it to slot 0.
                nextParticle = n + 1;

                return;
            }
        }
    }

    /// <summary>
    /// Passes the index of the last packed vertex, which is −1 when nothing is active.
    /// </summary>
    public void Draw(GraphicsDevice device, BasicEffect cubeEffect, Matrix view, Matrix projection)
    {
        this.DrawCore(device, cubeEffect, view, projection, currentActiveParticle * 36 - 1);
    }

    void DrawCore(GraphicsDevice device, BasicEffect cubeEffect, Matrix view, Matrix projection, int verticesUpperBound)
    {
        // The bound is count × 36 − 1, so it is either −1 or at least 35. −1 means there is
        // nothing to draw.
        if (verticesUpperBound <= 0)
        {
            return;
        }
        // Each call submits at most 3000 vertices (1000 triangles). Since 3000 and the 36-vertex
        // blocks are both multiples of 3, every chunk holds whole triangles.
        const int maxVertCount = 3000;
        // World is not set here, so the effect's current World transform applies to the particle
        // positions.
        cubeEffect.View = view;
        cubeEffect.Projection = projection;
        cubeEffect.Texture = cubeTexture;
        foreach (var pass in cubeEffect.CurrentTechnique.Passes)
        {
            pass.Apply();
            int verticesToBeDrawn = verticesUpperBound + 1;
            int offset = 0;
            // For 100 active particles: 3600 vertices and bound 3599. The loop draws 1000
            // triangles from 0 and moves the offset to 3000. 599 is not above 3000, so the final
            // call draws (3600 − 3000) / 3 = 200 triangles. With exactly 3000 vertices the loop is
            // skipped and the final call draws 1000.
            while (verticesUpperBound - offset > maxVertCount)
            {
                device.DrawUserPrimitives<VertexPositionNormalTexture>(PrimitiveType.TriangleList, this._vertices, offset, maxVertCount / 3);
                offset += maxVertCount;
            }
            device.DrawUserPrimitives<VertexPositionNormalTexture>(PrimitiveType.TriangleList, this._vertices, offset, (verticesToBeDrawn - offset) / 3);
        }
    }

    /// <summary>
    /// The tile column is cubeID % 100 and the row is cubeID / 100, so ids 0–4999 fit the grid.
    /// Larger ids push v past 1. Each corner is pulled inward by the border so samples stay inside
    /// the tile. For id 205 (column 5, row 2), u runs 0.0506–0.0594 and v runs 0.0411–0.0589.
    /// </summary>
    void initTexCoords(short cubeID, out Vector2 textureTopLeft, out Vector2 textureTopRight, out Vector2 textureBottomLeft, out Vector2 textureBottomRight)
    {
        int cubeTexPosX = cubeID % MASTER_TEX_WIDTH;
        int cubeTexPosY = cubeID / MASTER_TEX_WIDTH;

        // The "left" corners take the tile's right-edge u (column + 1) and the "right" corners its
        // left edge, so the tile is mirrored horizontally relative to the corner names.
        textureTopLeft = new Vector2(((float)(cubeTexPosX + 1)) * TEX_X_MULT - BORDER_WIDTH, ((float)(cubeTexPosY) * TEX_Y_MULT + BORDER_HEIGHT));
        textureTopRight = new Vector2(((float)(cubeTexPosX)) * TEX_X_MULT + BORDER_WIDTH, ((float)(cubeTexPosY) * TEX_Y_MULT + BORDER_HEIGHT));
        textureBottomLeft = new Vector2(((float)(cubeTexPosX + 1)) * TEX_X_MULT - BORDER_WIDTH, ((float)(cubeTexPosY + 1)) * TEX_Y_MULT - BORDER_HEIGHT);
        textureBottomRight = new Vector2(((float)(cubeTexPosX)) * TEX_X_MULT + BORDER_WIDTH, ((float)(cubeTexPosY + 1)) * TEX_Y_MULT - BORDER_HEIGHT);
    }

    /// <summary>
    /// Writes six vertices (two triangles) per enabled face into _verticesTemplate from currentV
    /// and advances it. With all six faces it writes exactly 36, filling the template. Faces are
    /// written front, top, bottom, left, right, back, not in parameter order.
    /// </summary>
    void AddCube(Vector3 position, Vector3 size, ref int currentV,
                 bool drawFront, bool drawLeft, bool drawTop, bool drawRight, bool drawBottom, bool drawBack,
                 short frontCubeID, short leftCubeID, short topCubeID, short rightCubeID, short bottomCubeID, short backCubeID)
    {
        // size is a half-extent per axis: corners sit at position ± size, so 0.155 gives a cube
        // 0.31 wide.
        Vector3 up_left_front = position + new Vector3(-1, 1, -1) * size;
        Vector3 up_left_back = position + new Vector3(-1, 1, 1) * size;
        Vector3 up_right_front = position + new Vector3(1, 1, -1) * size;
        Vector3 up_right_back = position + new Vector3(1, 1, 1) * size;
        Vector3 down_left_front = position + new Vector3(-1, -1, -1) * size;
        Vector3 down_left_back = position + new Vector3(-1, -1, 1) * size;
        Vector3 down_right_front = position + new Vector3(1, -1, -1) * size;
        Vector3 down_right_back = position + new Vector3(1, -1, 1) * size;

        // Normals are axis vectors multiplied componentwise by size, so each one's length equals
        // size along that axis.
        Vector3 frontNormal = new Vector3(0, 0, 1) * size;
        Vector3 backNormal = new Vector3(0, 0, -1) * size;
        Vector3 topNormal = new Vector3(0, 1, 0) * size;
        Vector3 bottomNormal = new Vector3(0, -1, 0) * size;
        Vector3 leftNormal = new Vector3(-1, 0, 0) * size;
        Vector3 rightNormal = new Vector3(1, 0, 0) * size;

        Vector2 textureTopLeft;
        Vector2 textureTopRight;
        Vector2 textureBottomLeft;
        Vector2 textureBottomRight;

        if (drawFront)
        {
            initTexCoords(frontCubeID, out textureTopLeft, out textureTopRight, out textureBottomLeft, out textureBottomRight);
            _verticesTemplate[currentV++] = new VertexPositionNormalTexture(up_left_front, frontNormal, textureTopLeft);
            _verticesTemplate[currentV++] = new VertexPositionNormalTexture(down_left_front, frontNormal, textureBottomLeft);
            _verticesTemplate[currentV++] = new VertexPositionNormalTexture(up_right_front, frontNormal, textureTopRight);
            _verticesTemplate[currentV++] = new VertexPositionNormalTexture(down_left_front, frontNormal, textureBottomLeft);
            _verticesTemplate[currentV++] = new VertexPositionNormalTexture(down_right_front, frontNormal, textureBottomRight);
            _verticesTemplate[currentV++] = new VertexPositionNormalTexture(up_right_front, frontNormal, textureTopRight);
        }

        if (drawTop)
        {


            initTexCoords(topCubeID, out textureTopLeft, out textureTopRight, out textureBottomLeft, out textureBottomRight);
            // Each face is two triangles that share two corners; the shared corners repeat with
            // identical texture coordinates so the tile spans the whole face.
            _verticesTemplate[currentV++] = new VertexPositionNormalTexture(up_left_front, topNormal, textureBottomLeft);
            _verticesTemplate[currentV++] = new VertexPositionNormalTexture(up_right_back, topNormal, textureTopRight);
            _verticesTemplate[currentV++] = new VertexPositionNormalTexture(up_left_back, topNormal, textureTopLeft);
            _verticesTemplate[currentV++] = new VertexPositionNormalTexture(up_left_front, topNormal, textureBottomLeft);
            _verticesTemplate[currentV++] = new VertexPositionNormalTexture(up_right_front, topNormal, textureBottomRight);
            _verticesTemplate[currentV++] = new VertexPositionNormalTexture(up_right_back, topNormal, textureTopRight);
        }

        if (drawBottom)
        {
            initTexCoords(bottomCubeID, out textureTopLeft, out textureTopRight, out textureBottomLeft, out textureBottomRight);
            _verticesTemplate[currentV++] = new VertexPositionNormalTexture(down_left_front, bottomNormal, textureTopLeft);
            _verticesTemplate[currentV++] = new VertexPositionNormalTexture(down_left_back, bottomNormal, textureBottomLeft);
            _verticesTemplate[currentV++] = new VertexPositionNormalTexture(down_right_back, bottomNormal, textureBottomRight);
            _verticesTemplate[currentV++] = new VertexPositionNormalTexture(down_left_front, bottomNormal, textureTopLeft);
            _verticesTemplate[currentV++] = new VertexPositionNormalTexture(down_right_back, bottomNormal, textureBottomRight);
            _verticesTemplate[currentV++] = new VertexPositionNormalTexture(down_right_front, bottomNormal, textureTopRight);
        }

        if (drawLeft)
        {
            initTexCoords(leftCubeID, out textureTopLeft, out textureTopRight, out textureBottomLeft, out textureBottomRight);
            _verticesTemplate[currentV++] = new VertexPositionNormalTexture(up_left_front, leftNormal, textureTopRight);
            _verticesTemplate[currentV++] = new VertexPositionNormalTexture(down_left_back, leftNormal, textureBottomLeft);
            _verticesTemplate[currentV++] = new VertexPositionNormalTexture(down_left_front, leftNormal, textureBottomRight);
            _verticesTemplate[currentV++] = new VertexPositionNormalTexture(up_left_back, leftNormal, textureTopLeft);
            _verticesTemplate[currentV++] = new VertexPositionNormalTexture(down_left_back, leftNormal, textureBottomLeft);
            _verticesTemplate[currentV++] = new VertexPositionNormalTexture(up_left_front, leftNormal, textureTopRight);
        }

        if (drawRight)
        {
            initTexCoords(rightCubeID, out textureTopLeft, out textureTopRight, out textureBottomLeft, out textureBottomRight);
            _verticesTemplate[currentV++] = new VertexPositionNormalTexture(up_right_front, rightNormal, textureTopLeft);
            _verticesTemplate[currentV++] = new VertexPositionNormalTexture(down_right_front, rightNormal, textureBottomLeft);
            _verticesTemplate[currentV++] = new VertexPositionNormalTexture(down_right_back, rightNormal, textureBottomRight);
            _verticesTemplate[currentV++] = new VertexPositionNormalTexture(up_right_back, rightNormal, textureTopRight);
            _verticesTemplate[currentV++] = new VertexPositionNormalTexture(up_right_front, rightNormal, textureTopLeft);
            _verticesTemplate[currentV++] = new VertexPositionNormalTexture(down_right_back, rightNormal, textureBottomRight);
        }

        if (drawBack)
        {
            initTexCoords(backCubeID, out textureTopLeft, out textureTopRight, out textureBottomLeft, out textureBottomRight);
            _verticesTemplate[currentV++] = new VertexPositionNormalTexture(up_left_back, backNormal, textureTopRight);
            _verticesTemplate[currentV++] = new VertexPositionNormalTexture(up_right_back, backNormal, textureTopLeft);
            _verticesTemplate[currentV++] = new VertexPositionNormalTexture(down_left_back, backNormal, textureBottomRight);
            _verticesTemplate[currentV++] = new VertexPositionNormalTexture(down_left_back, backNormal, textureBottomRight);
            _verticesTemplate[currentV++] = new VertexPositionNormalTexture(up_right_back, backNormal, textureTopLeft);
            _verticesTemplate[currentV++] = new VertexPositionNormalTexture(down_right_back, backNormal, textureBottomLeft);
        }
    }


}
