/*
 * Stores a three-dimensional block of CubeInfo values together with the X, Y and Z coordinates
 * where that block starts. The constructor keeps the array reference it is given rather than
 * copying the array.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

using Microsoft.Xna.Framework.Storage;





namespace Flappy_Wrecker
{
    public class RollBackData
    {
        public int startX;
        public int startY;
        public int startZ;
        public CubeInfo[,,] data;

        public RollBackData(int startX, int startY, int startZ, CubeInfo[,,] data)
        {
            this.startX = startX;
            this.startY = startY;
            this.startZ = startZ;
            this.data = data;
        }


    }
}
