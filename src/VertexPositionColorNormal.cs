/*
 * Custom vertex carrying position, color and normal. Its layout description is built once in the
 * static constructor and stored in the shared VertexDeclaration field.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

    public struct VertexPositionColorNormal
    {
        public Vector3 Position;
        public Color Color;
        public Vector3 Normal;

        public static readonly VertexDeclaration VertexDeclaration;

        public VertexPositionColorNormal(Vector3 position, Color color, Vector3 normal)
        {
            this.Position = position;
            this.Color = color;
            this.Normal = normal;
        }

        //XNA
        static VertexPositionColorNormal()
        {
            // Offsets follow the field order: Position takes bytes 0-11, the packed Color bytes
            // 12-15 and Normal bytes 16-27, giving a 28-byte stride. Reordering or resizing the
            // fields requires updating these offsets.
            VertexElement[] elements = new VertexElement[]
                                           {
                                               new VertexElement(0, VertexElementFormat.Vector3,
                                                                 VertexElementUsage.Position, 0),
                                               new VertexElement(12, VertexElementFormat.Color,
                                                                 VertexElementUsage.Color, 0),
                                               new VertexElement(16, VertexElementFormat.Vector3,
                                                                 VertexElementUsage.Normal, 0)
                                           };
            VertexDeclaration = new VertexDeclaration(elements);
        }
    }
