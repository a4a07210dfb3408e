/*
 * Holds one shared bulldozer mesh and its collision rectangle, both built on first access to
 * Instance. The cube batch comes from the editor's bulldozer model at quarter scale, and the
 * collision box is derived from the model's bounds at the same scale. Draw places the mesh with a
 * world translation and then restores the effect.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace Flappy_Wreckers.Drawable
{
    public class BulldozerRessource 
    {
        BatchCubeDrawManage_InGame m_drawManager;
        public Vector3 scaling = new Vector3(1f / 4, 1f / 4, 1f / 4);

        public RectangleF originColRect;
        public RectangleF originColRectFlipped;


        static BulldozerRessource m_instance;

        private BulldozerRessource() 
        {

            m_drawManager = new BatchCubeDrawManage_InGame(ConstructCube(XNAGame.GameInst.editorData.Bulldozer), XNAGame.GameInst.cubeTexture);

            Model bulldozerModel = XNAGame.GameInst.editorData.Bulldozer;

            // The min bounds are moved out by one unit before scaling. Example: minX 0 and maxX 8
            // give x from -0.25 to 2, a width of 2.25.
            float minx  = (bulldozerModel.minX-1)*scaling.X;
            float miny  = (bulldozerModel.minY-1)*scaling.Y;
            float maxX  = bulldozerModel.maxX*scaling.X;
            float maxY  = bulldozerModel.maxY*scaling.Y;
            originColRect =  new RectangleF(minx , miny, maxX-minx,maxY - miny);
            originColRectFlipped = originColRect.OriginFlipX();
        }

        public static BulldozerRessource Instance
        {
            get
            {
                if (m_instance == null) m_instance = new BulldozerRessource();
                return m_instance;
            }
        }

        private List<OptimizedCube> ConstructCube(Model model)
        {
            OptimizedModelMatrix optiMat = new OptimizedModelMatrix(model);
            List<OptimizedCube> lst = optiMat.GenererListeCubeOptimize(OptimizedCube.SETUP[OptimizedCube.SETUPTYPE_GAMECUBE], scaling, new Vector3(0,0,0));
            return lst;
        }

        public void Draw(GraphicsDevice device, BasicEffect cubeEffect,
            Matrix view, Matrix projection, Vector3 position)
        {
            // X is negated, matching the negated X in BulldozerHero.calculerHeroColRect. World is
            // reset to Identity afterwards so that later draws sharing cubeEffect are not shifted.
            cubeEffect.World = Matrix.CreateTranslation(new Vector3(-position.X, position.Y, position.Z));
            m_drawManager.Draw(device, cubeEffect, view, projection);
            cubeEffect.World = Matrix.Identity;
        }
    }
}
