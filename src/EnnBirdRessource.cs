/*
 * Lazily built singleton holding what all birds share: six batched cube meshes, one per colour and
 * animation frame, plus a collision rectangle and an outline list derived from the first colour's
 * first-frame model. Construction reads XNAGame.GameInst.editorData and cubeTexture, so the first
 * Instance access must come after those are loaded. Draw picks the mesh matching a bird's colour
 * and frame and places it at a mirrored X.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Storage;

public class EnnBirdRessource
{
    /// <summary>
    /// Digits give colour then frame: 11 is COLOR_1 with VISUALFRAME_1, and 32 is COLOR_3 with
    /// VISUALFRAME_2.
    /// </summary>
    private BatchCubeDrawManage_InGame m_drawManager11;
    private BatchCubeDrawManage_InGame m_drawManager12;
    private BatchCubeDrawManage_InGame m_drawManager21;
    private BatchCubeDrawManage_InGame m_drawManager22;
    private BatchCubeDrawManage_InGame m_drawManager31;
    private BatchCubeDrawManage_InGame m_drawManager32;

    public RectangleF originColRect;
    public RectangleF originColRectFlipped;
    public List<Vector2> originColListFlipped;

    /// <summary>
    /// Each model cell becomes a cube 0.1 units across, and the same factor scales the collision
    /// bounds.
    /// </summary>
    public Vector3 scaling = new Vector3(0.1f, 0.1f, 0.1f);

    private static EnnBirdRessource m_instance;

    private EnnBirdRessource()
    {
        m_drawManager11 = new BatchCubeDrawManage_InGame(ConstructCube(XNAGame.GameInst.editorData.EnnBird_11), XNAGame.GameInst.cubeTexture);
        m_drawManager12 = new BatchCubeDrawManage_InGame(ConstructCube(XNAGame.GameInst.editorData.EnnBird_12), XNAGame.GameInst.cubeTexture);
        m_drawManager21 = new BatchCubeDrawManage_InGame(ConstructCube(XNAGame.GameInst.editorData.EnnBird_21), XNAGame.GameInst.cubeTexture);
        m_drawManager22 = new BatchCubeDrawManage_InGame(ConstructCube(XNAGame.GameInst.editorData.EnnBird_22), XNAGame.GameInst.cubeTexture);
        m_drawManager31 = new BatchCubeDrawManage_InGame(ConstructCube(XNAGame.GameInst.editorData.EnnBird_31), XNAGame.GameInst.cubeTexture);
        m_drawManager32 = new BatchCubeDrawManage_InGame(ConstructCube(XNAGame.GameInst.editorData.EnnBird_32), XNAGame.GameInst.cubeTexture);

        originColListFlipped = GenerateOriginColListFlipped();

        Model modelFirst = XNAGame.GameInst.editorData.EnnBird_11;
        // Model bounds in cells times 0.1, with the bottom extended down by one cell and the right
        // side pulled in by three; for example, minX 0 and maxX 20 give a width of 1.7.
        float minX = (modelFirst.minX) * scaling.X;
        float minY = (modelFirst.minY - 1) * scaling.Y;
        float maxX = (modelFirst.maxX - 3) * scaling.X;
        float maxY = (modelFirst.maxY) * scaling.Y;
        originColRect = new RectangleF(minX, minY, maxX - minX, maxY - minY);

        originColRectFlipped = originColRect.OriginFlipX();

    }


    public static EnnBirdRessource Instance
    {
        get
        {
            if (m_instance == null)
            {
                m_instance = new EnnBirdRessource();
            }
            return m_instance;
        }
    }

    private List<Vector2> GenerateOriginColListFlipped()
    {
        List<Vector2> retour = new List<Vector2>();

        OptimizedModelMatrix matricule = new OptimizedModelMatrix(XNAGame.GameInst.editorData.EnnBird_11);
        List<OptimizedCube> list = matricule.GenererListeCubeOptimize(OptimizedCube.SETUP[OptimizedCube.SETUPTYPE_GAMECUBE], scaling, new Vector3(0, 0, 0));

        foreach (OptimizedCube cube in list)
        {
            // Keeps only cubes whose centre lies at -scaling.Z/2, a single depth layer, compared
            // with exact float equality.
            if (cube.Position.Z == -scaling.Z / 2)
            {
                for (int i = 0; i < cube._verticesOther.Length - 1; i++)
                {
                    // Each consecutive vertex pair lying at Z 0 adds two entries, so the list
                    // grows two at a time; X is negated first to match the mirrored drawing.
                    if (cube._verticesOther[i].Position.Z == 0 && cube._verticesOther[i + 1].Position.Z == 0)
                    {
                        Vector2 vec = new Vector2(-cube._verticesOther[i].Position.X, cube._verticesOther[i].Position.Y);
                        // Each point is stored as the MathH.DistanceToRadiant result paired with
                        // its distance from the origin, rather than as x and y.
                        retour.Add(new Vector2(MathH.DistanceToRadiant(vec.X, vec.Y), vec.Length()));

                        Vector2 vec2 = new Vector2(-cube._verticesOther[i + 1].Position.X, cube._verticesOther[i + 1].Position.Y);
                        retour.Add(new Vector2(MathH.DistanceToRadiant(vec2.X, vec2.Y), vec2.Length()));
                    }
                }

            }
        }

        return retour;
    }

    private List<OptimizedCube> ConstructCube(Model model)
    {
        OptimizedModelMatrix matricule = new OptimizedModelMatrix(model);
        List<OptimizedCube> lst = matricule.GenererListeCubeOptimize(OptimizedCube.SETUP[OptimizedCube.SETUPTYPE_GAMECUBE], scaling, new Vector3(0, 0, 0));
        return lst;
    }

    public void Draw(GraphicsDevice device, BasicEffect cubeEffect, Matrix view, Matrix projection, 
                     int color, int visualFrameNum, 
                     Vector3 position, float zRot, bool isFlipped)
    {
        cubeEffect.World = Matrix.Identity;
        // A -1 scale on X reverses the triangle winding, so culling switches to clockwise to keep
        // the visible faces.
        if (isFlipped)
        {
            cubeEffect.World = Matrix.CreateScale(-1, 1, 1);
            XNAGame.GameInst.GraphicsDevice.RasterizerState = RasterizerState.CullClockwise;
        }
        // Applied in order: scale, then Z rotation, then translation to (-X, Y, Z), following
        // XNA's row-vector order.
        cubeEffect.World *= Matrix.CreateRotationZ(zRot) * Matrix.CreateTranslation(new Vector3(-position.X, (position.Y), position.Z));

        // A colour and frame combination that matches none of these draws nothing.
        if (color == EnnBird.COLOR_1 && visualFrameNum == EnnBird.VISUALFRAME_1)
        {
            m_drawManager11.Draw(device, cubeEffect, view, projection);
        }
        else if (color == EnnBird.COLOR_1 && visualFrameNum == EnnBird.VISUALFRAME_2)
        {
            m_drawManager12.Draw(device, cubeEffect, view, projection);
        }
        else if (color == EnnBird.COLOR_2 && visualFrameNum == EnnBird.VISUALFRAME_1)
        {
            m_drawManager21.Draw(device, cubeEffect, view, projection);
        }
        else if (color == EnnBird.COLOR_2 && visualFrameNum == EnnBird.VISUALFRAME_2)
        {
            m_drawManager22.Draw(device, cubeEffect, view, projection);
        }
        else if (color == EnnBird.COLOR_3 && visualFrameNum == EnnBird.VISUALFRAME_1)
        {
            m_drawManager31.Draw(device, cubeEffect, view, projection);
        }
        else if (color == EnnBird.COLOR_3 && visualFrameNum == EnnBird.VISUALFRAME_2)
        {
            m_drawManager32.Draw(device, cubeEffect, view, projection);
        }

        // Always leaves World at identity and culling counter-clockwise, whatever they were before
        // the call.
        cubeEffect.World = Matrix.Identity;
        XNAGame.GameInst.GraphicsDevice.RasterizerState = RasterizerState.CullCounterClockwise;
    }

}
