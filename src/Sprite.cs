using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Edgewalker
{
    //a texture, the part of it to draw and the point it is drawn around. Everything a particle needs to draw itself
    public class Sprite
    {
        public Texture2D Texture;
        public Rectangle Source;
        public Vector2 Origin;

        public Sprite(Texture2D texture, Rectangle source, Vector2 origin)
        {
            Texture = texture;
            Source = source;
            Origin = origin;
        }
    }
}
