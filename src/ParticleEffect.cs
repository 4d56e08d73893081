/*
 * Runs one short-lived particle burst whose particles all share a single static sprite loaded by
 * LoadContent, which must run before any particle is created. Initialize sets the spawn point and
 * a brief emission window. Each Update counts the timers down, spawns particles while the window
 * lasts, then advances every particle and drops the dead ones. Draw renders the survivors in one
 * sprite batch, and IsAlive stays true until the window has passed and the list is empty.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime;

namespace Edgewalker
{
    //Particle Effect is the object that displays particles. And that lets the different particles interact with eachother
    public class ParticleEffect
    {
        /// <summary>
        /// Shared by every effect and null until LoadContent has run.
        /// </summary>
        private static Sprite pSprite;
        private Vector2 _origin;
        private BlendState _blendType;
        private int _effectDurationInMS;
        private int _newParticleAmount;
        /// <summary>
        /// Never assigned, so it starts at zero and only decreases, which means the burst check
        /// passes on every Update inside the window.
        /// </summary>
        private int _burstCountdownInMS;
        private int _screenHeight;
        /// <summary>
        /// Raised for each added particle and lowered for each removed one, so it tracks the list
        /// size.
        /// </summary>
        private int _count;
        private List<Particle> _particles;
        private Random _randomizer;

        //Constructor
        public ParticleEffect(int screenHeight)
        {
            _particles = new List<Particle>();
            _randomizer = new Random(); // Give us a reference to the randomizer so we can use it later.
            _screenHeight = screenHeight;
        }

        //content manager for all particle effects
        public static void LoadContent(ContentManager content)
        {
            Texture2D tempTex = content.Load<Texture2D>("wall");
            // The last argument is half the texture size, the centre of the image.
            pSprite = new Sprite(tempTex, new Rectangle(0, 0, tempTex.Width, tempTex.Height), new Vector2(tempTex.Width / 2, tempTex.Height / 2));
        }

        public bool IsAlive()
        {
            if (_effectDurationInMS > 0) { return true; }
            if (_particles.Count() > 0) { return true; }

            return false;
        }

        public void Initialize(Vector2 spawnPos)
        {
            // With 16 ms frames, the first Update brings this to 0, which still passes the >= 0
            // check and spawns once; the next Update takes it to -16 and spawning stops.
            _effectDurationInMS = 16;
            _newParticleAmount = 1;
            _origin = spawnPos;
            _blendType = BlendState.NonPremultiplied;
        }

        private void CreateParticle()
        {
            int life = 1000;
            Vector2 position;
            // Half the origin plus 21, so an origin of (200, 100) gives (121, 71).
            position.X = (((_origin.X) / 2) + 21);
            position.Y = (((_origin.Y) / 2) + 21);
            // Random.Next excludes its upper bound, so each component lies in -2000..1999.
            Vector2 acceleration = new Vector2(_randomizer.Next(-2000, 2000), _randomizer.Next(-2000, 2000));
            Vector2 rotationAnchor = new Vector2(50, 50);

            float scale = .99f;



            float rotation = 0;
            float intensity = 1;
            float opacity = 1;
            float red = 0.1f;
            float blue = 0.1f;
            float green = -0.1f;
            float rotationSpeed = 0.5f;


            Color colorEnd = new Color(254, 0, 254);
            Color color = new Color(_randomizer.Next(0, 255), _randomizer.Next(0, 255), _randomizer.Next(0, 255));
            // Half of life, which is 500 here.
            int colorScale = (life / 2);
            Particle newParticle = new Particle(pSprite, life, position, acceleration, rotationAnchor, scale,
                rotation, intensity, opacity, red, blue, green, rotationSpeed, colorEnd, color, colorScale);

            _particles.Add(newParticle);
        }
        public void Update(GameTime gameTime)
        {
            _effectDurationInMS -= (gameTime.ElapsedGameTime.Milliseconds);
            _burstCountdownInMS -= (gameTime.ElapsedGameTime.Milliseconds);

            if (_burstCountdownInMS <= 0 && _effectDurationInMS >= 0)
            {
                for (int i = 0; i < _newParticleAmount; i++)
                {
                    //Everytime we add a particle
                    _count++;
                    CreateParticle();
                }
            }

            // Walks backwards so RemoveAt never shifts an entry that has not been visited yet.
            for (int i = _particles.Count() - 1; i >= 0; i--)
            {
                _particles[i].Update(gameTime, _screenHeight);

                if (_particles[i].IsDead()) //shich particles are dead? Because it no longer has any more life?
                {
                    _particles.RemoveAt(i);
                    _count--;
                }
            }
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            spriteBatch.Begin(SpriteSortMode.BackToFront, _blendType);
            for (int i = 0; i < _particles.Count(); i++)
            {
                _particles[i].Draw(spriteBatch, 0);
            }
            spriteBatch.End();
        }

        public int GetCount()
        {
            return _count;
        }
    }

}
