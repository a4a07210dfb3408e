/*
 * Lazily built singleton holding the pipe meshes and collision rectangles that all pipes share.
 * The constructor turns the top and bottom editor models into cube lists, hands them to batched
 * draw managers, and derives each half's collision rectangle from its model bounds. Draw then
 * translates each half into place.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Storage;

public class EnnTuyauRessource
{
    /// <summary>
    /// Filled during construction and set to null right after, so any outside reader finds them
    /// null.
    /// </summary>
    public List<OptimizedCube> lstHaut = new List<OptimizedCube>();
    public List<OptimizedCube> lstBas = new List<OptimizedCube>();
    /// <summary>
    /// X and Y cells become 0.35 units and depth cells 0.15.
    /// </summary>
    public Vector3 scaling = new Vector3(0.35f, 0.35f, 0.15f);

    private BatchCubeDrawManage_InGame m_drawManagerHaut;
    private BatchCubeDrawManage_InGame m_drawManagerBas;

    public RectangleF originColRectHaut;
    public RectangleF originColRectBas;

    
    private static EnnTuyauRessource m_instance;

    private EnnTuyauRessource()
    {
        // The lists must be built before the draw managers below are created from them.
        ConstructCubeHaut();
        ConstructCubeBas();

        
        m_drawManagerHaut = new BatchCubeDrawManage_InGame(lstHaut, XNAGame.GameInst.cubeTexture);
        m_drawManagerBas  = new BatchCubeDrawManage_InGame(lstBas,  XNAGame.GameInst.cubeTexture);
        lstHaut = null;
        lstBas = null;
    

        Model modelHaut = XNAGame.GameInst.editorData.Enn_Tuyau_Haut;
        float minX = (modelHaut.minX) * scaling.X;
        float minY = (modelHaut.minY) * scaling.Y;
        // The +1 reaches the far edge of the last cell; for example, minX 0 and maxX 3 give a
        // width of 4 × 0.35 = 1.4.
        float maxX = (modelHaut.maxX + 1) * scaling.X;
        float maxY = (modelHaut.maxY + 1) * scaling.Y;
        originColRectHaut = new RectangleF(minX, minY, maxX - minX, maxY - minY);

        Model modelBas = XNAGame.GameInst.editorData.Enn_Tuyau_Bas;
        minX = (modelBas.minX) * scaling.X;
        minY = (modelBas.minY) * scaling.Y;
        maxX = (modelBas.maxX + 1) * scaling.X;
        maxY = (modelBas.maxY + 1) * scaling.Y;
        originColRectBas  = new RectangleF(minX, minY, maxX - minX, maxY - minY);
    }

    public static EnnTuyauRessource Instance
    {
        get
        {
            if (m_instance == null)
            {
                m_instance = new EnnTuyauRessource();
            }
            return m_instance;
        }
    }

    private void ConstructCubeHaut()
    {
        Model model = XNAGame.GameInst.editorData.Enn_Tuyau_Haut;

        OptimizedModelMatrix matricule = new OptimizedModelMatrix(model);
        lstHaut = matricule.GenererListeCubeOptimize(OptimizedCube.SETUP[OptimizedCube.SETUPTYPE_GAMECUBE], scaling, new Vector3(0, 0, 0));

    }

    private void ConstructCubeBas()
    {
        Model model = XNAGame.GameInst.editorData.Enn_Tuyau_Bas;

        OptimizedModelMatrix matricule = new OptimizedModelMatrix(model);
        lstBas = matricule.GenererListeCubeOptimize(OptimizedCube.SETUP[OptimizedCube.SETUPTYPE_GAMECUBE], scaling, new Vector3(0, 0, 0));

    }
    public void Draw(GraphicsDevice device, BasicEffect cubeEffect, Matrix view, Matrix projection, Vector3 tuyauHaut, Vector3 tuyauBas, bool drawHaut, bool drawBas)
    {
        if (drawHaut)
        {
            // Each half is placed by translation alone, and World is reset to identity afterwards.
            cubeEffect.World = Matrix.CreateTranslation(tuyauHaut);
            m_drawManagerHaut.Draw(device, cubeEffect, view, projection);
        }

        if (drawBas)
        {
            cubeEffect.World = Matrix.CreateTranslation(tuyauBas);
            m_drawManagerBas.Draw(device, cubeEffect, view, projection);
        }
        cubeEffect.World = Matrix.Identity;
    }
}
