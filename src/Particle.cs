using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Edgewalker
{
    //one particle of a ParticleEffect. It speeds up from rest, spins and fades from one colour to another until its life runs out
    public class Particle
    {
        /// <summary>
        /// In source-rectangle pixels, unscaled, like the origin SpriteBatch takes; Particle shifts
        /// its draw position by it.
        /// </summary>
        private Sprite _sprite;
        private int _life; //ms left
        private int _age; //ms lived
        private Vector2 _position;
        private Vector2 _velocity;
        private Vector2 _acceleration; //pixels per second squared
        private Vector2 _rotationAnchor; //the point of the sprite it spins around
        private float _scale;
        private float _rotation;
        private float _intensity;
        private float _opacity;
        private float _red, _blue, _green; //tint added to each channel
        private float _rotationSpeed; //radians per second
        private Color _colorEnd;
        private Color _color;
        private int _colorScale; //ms to go from color to colorEnd

        /// <summary>
        /// Velocity always starts at zero. The tint arguments come red, blue, green, and colorEnd
        /// comes before color.
        /// </summary>
        public Particle(Sprite sprite, int life, Vector2 position, Vector2 acceleration, Vector2 rotationAnchor, float scale,
            float rotation, float intensity, float opacity, float red, float blue, float green, float rotationSpeed,
            Color colorEnd, Color color, int colorScale)
        {
            _sprite = sprite;
            _life = life;
            _position = position;
            _velocity = Vector2.Zero;
            _acceleration = acceleration;
            _rotationAnchor = rotationAnchor;
            _scale = scale;
            _rotation = rotation;
            _intensity = intensity;
            _opacity = opacity;
            _red = red;
            _blue = blue;
            _green = green;
            _rotationSpeed = rotationSpeed;
            _colorEnd = colorEnd;
            _color = color;
            _colorScale = colorScale;
        }

        public bool IsDead()
        {
            return _life <= 0;
        }

        public void Update(GameTime gameTime, int screenHeight)
        {
            // Milliseconds is the part of the TimeSpan below one second; at 60 updates a second it
            // is 16.
            int elapsed = gameTime.ElapsedGameTime.Milliseconds;
            float seconds = elapsed / 1000f;
            _life -= elapsed;
            _age += elapsed;
            // Velocity changes before position, so each step moves at the new speed: 100 px/s²
            // over 16 ms adds 1.6 px/s and moves 0.0256 px.
            _velocity += _acceleration * seconds;
            _position += _velocity * seconds;
            _rotation += _rotationSpeed * seconds;
            //fell off the bottom of the screen
            if (_position.Y > screenHeight)
            {
                _life = 0;
            }
        }

        public void Draw(SpriteBatch spriteBatch, float layerDepth)
        {
            // Fraction of the fade done: at age 250 with colorScale 1000 it is 0.25, and past
            // colorScale it stays at colorEnd.
            Color faded = Color.Lerp(_color, _colorEnd, MathHelper.Clamp((float)_age / _colorScale, 0, 1));
            Vector4 tinted = faded.ToVector4();
            // Tint is added before intensity scales it, and Color clamps the result, so 0.5 plus
            // 0.25 at intensity 2 gives 1.
            tinted.X = (tinted.X + _red) * _intensity;
            tinted.Y = (tinted.Y + _green) * _intensity;
            tinted.Z = (tinted.Z + _blue) * _intensity;
            tinted.W = _opacity;
            //the sprite's origin stays on the position while it spins about the anchor
            Vector2 drawPosition = _position + (_rotationAnchor - _sprite.Origin) * _scale;
            spriteBatch.Draw(_sprite.Texture, drawPosition, _sprite.Source, new Color(tinted), _rotation, _rotationAnchor, _scale, SpriteEffects.None, layerDepth);
        }
    }
}
