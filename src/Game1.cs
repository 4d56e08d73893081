using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Edgewalker
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public class Game1 : Microsoft.Xna.Framework.Game
    {
        private GraphicsDeviceManager graphics;
        private SpriteBatch spriteBatch;
        private Texture2D wallTexture, hazardTexture, sparklyTexture, playerTexture, goalTexture;
        private bool loadingLevel;
        private int screen;
        private System.IO.StreamReader languageSReader;
        private string currentLanguage;
        private int titleScreenRemainingTime, particleEffectTimeLeft;
        private Song bgMusicMenu, bgMusicGame, goodEndMusic, badEndMusic;
        private string gameTitle;

        private Sprite pSprite;
        private ParticleEffect pEffect;
        
        public SpriteFont graphFont;

        //scaling the game up/down/fullscreen
        private float gameScale = 0.5f;
        private int tilePixelSize = 128;

        //time durations (ms) for various game events
        private int titleScreenDelay = 4000;
        private int particleEffectDuration = 100;

        //booleans and misc constant containers
        bool makeParticles = false;
        private bool musicOn = true;
        private string[] mainMenuText = new string[6]; //main menu text array
        private string[] creditsText = new string[12]; //credits text array
        private string[] controlsText = new string[8]; //controls text array
        private string[] pauseText = new string[3]; //pause text array
        private string[] optionsText = new string[4]; //options menu text array
        private string[] languageText = new string[3]; //language screen text array
        private string[] levelNames = new string[8]; //level names
        
        
        
        //map variables
        private int mapTileWidth = 15; //width of map
        private int mapTileHeight = 10; //height of map
        private int[] mapTiles;
        private int[] bgMap;
        private Texture2D tileMapTexture;

        //circle shrink effect on level transition
        private Effect circleEffect;
        private EffectParameter circleRadius;
        private EffectParameter circleCenter;
        private EffectParameter screenSize;
        private RenderTarget2D tempTarget;

        //animation values
        private Rectangle hazardCurrentCelLocation;
        private int hazardCurrentCel;
        private int hazardNumberOfCels;
        private int hazardMsUntilNextCel;
        
        //animation w/ms time gap
        private int msPerCel;
        private Rectangle sparklyCurrentCelLocation;
        private int sparklyCurrentCel;
        private int sparklyNumberOfCels;
        private int sparklyMsUntilNextCel;
        private int[] sparklysObtained;

        private int score = 0;

        //player and level variables
        private int speed = 10;
        private int ySpeed = 0;
        private int jumpSpeed = -24;
        private int gravity = 1;


        private Vector2 startPos;
        private Vector2 playerPos;
        private Vector2 playerGridPos;
        private int currentLevel;
        private int playerSize = 85;
        private bool shouldKillPlayer = false;

        private bool grounded;
        public Game1()
        {
            graphics = new GraphicsDeviceManager(this);
            Content.RootDirectory = "Content";
        }

        protected override void Initialize()
        {

            currentLanguage = "english"; //load english by default
            hazardNumberOfCels = 32; //probably an easier way, but this is exactly how many cells I have
            sparklyNumberOfCels = 6;
            hazardCurrentCel = 0; //start at cel zero
            sparklyCurrentCel = 1;
            sparklysObtained = new int[7]; //array to track which sparklys are obtained
            sparklysObtained[6] = 1; //initialize sparkly at 6(starting cell) to 1(true)
            msPerCel = 50; //change this to speed up/slow down
            hazardMsUntilNextCel = msPerCel; //start timer at base time
            sparklyMsUntilNextCel = msPerCel; //start timer at base time
            hazardCurrentCelLocation.X = 0; //each cell is stored side by side keep track of X
            hazardCurrentCelLocation.Y = 0; //each cell is stored side by side. stay at Y zero for now
            hazardCurrentCelLocation.Width = tilePixelSize; //all cells are same width
            hazardCurrentCelLocation.Height = tilePixelSize; //all cells are same height

            sparklyCurrentCelLocation.X = 128; //each cell is stored side by side keep track of X
            sparklyCurrentCelLocation.Y = 0; //each cell is stored side by side. stay at Y zero for now
            sparklyCurrentCelLocation.Width = tilePixelSize; //all cells are same width
            sparklyCurrentCelLocation.Height = tilePixelSize; //all cells are same height

            titleScreenRemainingTime = titleScreenDelay;
            particleEffectTimeLeft = 0;
            
            base.Initialize();
            
        }
        /// <summary>
        /// Builds mapTiles from one pixel per tile of the map image, sets startPos, loads the
        /// background map and respawns the player. Map numbers 1 to 7 are the only ones handled,
        /// and 6 and 7 are the two "map6" variants. Any other number reuses whatever tileMapTexture
        /// already holds.
        /// </summary>
        protected void InitMap(int mapNumber)
        {
            //create colors for the reader
            Color black = new Color(0, 0, 0);
            Color magenta = new Color(254, 0, 254);
            Color yellow = new Color(255, 242, 0);
            Color blue = new Color(42, 96, 149);
            Color green = new Color(124, 197, 118);
            if (mapNumber == 1)
            {
                tileMapTexture = Content.Load<Texture2D>("map"); 
            }
            if (mapNumber == 2)
            {
                tileMapTexture = Content.Load<Texture2D>("map2");
            }
            if (mapNumber == 3)
            {
                tileMapTexture = Content.Load<Texture2D>("map3");
            }
            if (mapNumber == 4)
            {
                tileMapTexture = Content.Load<Texture2D>("map4");
            }
            if (mapNumber == 5)
            {
                tileMapTexture = Content.Load<Texture2D>("map5");
            }
            if (mapNumber == 6)
            {
                tileMapTexture = Content.Load<Texture2D>("map6a");
            }
            if (mapNumber == 7)
            {
                tileMapTexture = Content.Load<Texture2D>("map6b");
            }
            //set the colors as data 
            Color[] colors = new Color[tileMapTexture.Width * tileMapTexture.Height];
            tileMapTexture.GetData(colors);
            // The map size comes from the image, so the 15x10 field values only hold until the
            // first map is read.
            mapTileWidth = tileMapTexture.Width;
            mapTileHeight = tileMapTexture.Height;
            //read from colors
            mapTiles = new int[mapTileWidth * mapTileHeight];
            // colors is row-major, so index i is column i % width and row i / width. A pixel whose
            // colour matches none of the five exactly becomes air.
            for (int i = 0; i < mapTileWidth * mapTileHeight; i++)
            {
                if (colors[i] == black) {
                    mapTiles[i] = (int)TileType.wall;
                }else if (colors[i] == magenta)
                {
                    // The start is stored in tile units, and startPos only changes when a magenta
                    // pixel is found. If a map has several magenta pixels, the last one in
                    // row-major order wins.
                    startPos.X = i % mapTileWidth;
                    startPos.Y = i / mapTileWidth;
                    mapTiles[i] = (int)TileType.start;
                }else if (colors[i] == yellow)
                {
                    mapTiles[i] = (int)TileType.finish;
                } else if (colors[i] == blue)
                {
                    mapTiles[i] = (int)TileType.hazard;
                }
                else if (colors[i] == green)
                {
                    mapTiles[i] = (int)TileType.sparkly;
                }
                else
                {
                    mapTiles[i] = (int)TileType.air;
                }
            }
            // The background is the previous level, so level 1 has none and bgMap keeps whatever
            // it last held.
            if (currentLevel - 1 > 0)
            {
                bgMap = InitBackground(currentLevel - 1);
            }
            ResetPlayer();
        }
        /// <summary>
        /// Decodes a map the same way as InitMap but returns the tiles instead of storing them, and
        /// leaves startPos unchanged. It also overwrites tileMapTexture, so the field ends up
        /// holding the background image after InitMap returns.
        /// </summary>
        protected int[] InitBackground(int mapNumber)
        {
            int[] tiles;
            //create colors for the reader
            Color black = new Color(0, 0, 0);
            Color magenta = new Color(254, 0, 254);
            Color yellow = new Color(255, 242, 0);
            Color blue = new Color(42, 96, 149);
            Color green = new Color(124, 197, 118);
            if (mapNumber == 1)
            {
                tileMapTexture = Content.Load<Texture2D>("map");
            }
            if (mapNumber == 2)
            {
                tileMapTexture = Content.Load<Texture2D>("map2");
            }
            if (mapNumber == 3)
            {
                tileMapTexture = Content.Load<Texture2D>("map3");
            }
            if (mapNumber == 4)
            {
                tileMapTexture = Content.Load<Texture2D>("map4");
            }
            if (mapNumber == 5)
            {
                tileMapTexture = Content.Load<Texture2D>("map5");
            }
            if (mapNumber == 6)
            {
                tileMapTexture = Content.Load<Texture2D>("map6a");
            }
            if (mapNumber == 7)
            {
                tileMapTexture = Content.Load<Texture2D>("map6b");
            }
            Color[] colors = new Color[tileMapTexture.Width * tileMapTexture.Height];
            tileMapTexture.GetData(colors);
            int width = tileMapTexture.Width;
            int height = tileMapTexture.Height;
            tiles = new int[width * height];
            for (int i = 0; i < width * height; i++)
            {
                if (colors[i] == black)
                {
                    tiles[i] = (int)TileType.wall;
                }
                else if (colors[i] == magenta)
                {
                    tiles[i] = (int)TileType.start;
                }
                else if (colors[i] == yellow)
                {
                    tiles[i] = (int)TileType.finish;
                }
                else if (colors[i] == blue)
                {
                    tiles[i] = (int)TileType.hazard;
                }
                else if (colors[i] == green)
                {
                    // Sparklies already collected on the level shown in the background are drawn
                    // as air. sparklysObtained[6] starts at 1, so when level 7 shows level 6
                    // behind it, no sparkly appears there.
                    if (sparklysObtained[currentLevel - 1] != 1)
                    {
                        tiles[i] = (int)TileType.sparkly;
                    } else
                    {
                        tiles[i] = (int)TileType.air;
                    }
                    
                } else
                {
                    tiles[i] = (int)TileType.air;
                }
            }
            return tiles;
        }

        /// <summary>
        /// LoadContent will be called once per game and is the place to load
        /// all of your content.
        /// </summary>
        protected override void LoadContent()
        {
            // Create a new SpriteBatch, which can be used to draw textures.
            spriteBatch = new SpriteBatch(GraphicsDevice);
            //load the background music
            bgMusicMenu = Content.Load<Song>("Predestined_Fate");
            bgMusicGame = Content.Load<Song>("Pressure_Cooker");
            goodEndMusic = Content.Load<Song>("Popular_Potpourri");
            badEndMusic = Content.Load<Song>("Presenting_VVVVVV");
            //start the game off with the menu music
            MediaPlayer.Play(bgMusicMenu);
            //load the font for text
            graphFont = Content.Load<SpriteFont>("fontTexture");
            //Change screen size
            graphics.PreferredBackBufferWidth = 960;
            graphics.PreferredBackBufferHeight = 640;
            this.graphics.ApplyChanges();

            wallTexture = Content.Load<Texture2D>("wall");
            hazardTexture = Content.Load<Texture2D>("hazardAnimSmall"); 
            sparklyTexture = Content.Load<Texture2D>("sparklyAnim");
            playerTexture = Content.Load<Texture2D>("player");
            goalTexture = Content.Load<Texture2D>("goal");
 
            //move the game window to top-left corner
            Window.Position = new Point(0, 0);

            //load the circle transition effect and set variables
            circleEffect = Content.Load<Effect>("invertCircle");
            circleRadius = circleEffect.Parameters["radius"];
            circleCenter = circleEffect.Parameters["center"];
            screenSize = circleEffect.Parameters["size"];
            screenSize.SetValue(new Vector2(800, 600));
            circleRadius.SetValue(100);
            // The offscreen target matches the 960x640 back buffer set just above, so it must be
            // created after ApplyChanges.
            tempTarget = new RenderTarget2D(GraphicsDevice, graphics.PreferredBackBufferWidth, graphics.PreferredBackBufferHeight);
            
            LoadText(); //load the starting language of english
            
            //load the particle effects
            ParticleEffect.LoadContent(Content);

            Texture2D pTexture = Content.Load<Texture2D>("wall"); //using walls for no particular reason. Could be better...

            pSprite = new Sprite(pTexture, new Rectangle(0, 0,
                pTexture.Width, wallTexture.Height),
                new Vector2(pTexture.Width / 2,
                        pTexture.Height / 2));

            pEffect = new ParticleEffect(graphics.PreferredBackBufferHeight);
        
            screen = 0; //start at title screen
            currentLevel = 1; //start at 1
            // The first map is loaded here, not in Initialize, because it needs Content and the
            // textures.
            InitMap(currentLevel); //load up the first level
            
            
            
        }
        // Reads languages in from files and assigns them to variables
        private void LoadText()
        {
            int i;

            //take name of file from variable
            if(currentLanguage == "english")
            {
                languageSReader = new System.IO.StreamReader("Content/english.txt");
            }
            else
            {
                languageSReader = new System.IO.StreamReader("Content/french.txt");
            }
            
            gameTitle = languageSReader.ReadLine();

            for (i = 0; i < mainMenuText.GetLength(0); ++i)
            {
                mainMenuText[i] = languageSReader.ReadLine();
            }

            for (i = 0; i < creditsText.GetLength(0); ++i)
            {
                creditsText[i] = languageSReader.ReadLine();
            }

            for (i = 0; i < controlsText.GetLength(0); ++i)
            {
                controlsText[i] = languageSReader.ReadLine();
            }

            for (i = 0; i < pauseText.GetLength(0); ++i)
            {
                pauseText[i] = languageSReader.ReadLine();
            }

            for (i = 0; i < optionsText.GetLength(0); ++i)
            {
                optionsText[i] = languageSReader.ReadLine();
            }

            for (i = 0; i < languageText.GetLength(0); ++i)
            {
                languageText[i] = languageSReader.ReadLine();
            }

            for (i = 0; i < levelNames.GetLength(0); ++i)
            {
                levelNames[i] = languageSReader.ReadLine();
            }

            languageSReader.Close();
        }
        /// <summary>
        /// UnloadContent will be called once per game and is the place to unload
        /// all content.
        /// </summary>
        protected override void UnloadContent()
        {
        }

        /// <summary>
        /// Allows the game to run logic such as updating the world,
        /// checking for collisions, gathering input, and playing audio.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Update(GameTime gameTime)
        {
            
            //get the gamepad state
            GamePadState pad1 = GamePad.GetState(PlayerIndex.One);
            GamePadButtons buttons = pad1.Buttons;
            // Back on the first gamepad quits from any screen. Everything else reads the keyboard.
            if (buttons.Back == ButtonState.Pressed) this.Exit();
           
            //update particles
            UpdateParticle(gameTime);
            //if we are on the main menu, update the main menu
            if (screen < 7)
            {
                UpdateMenu(gameTime); //call UpdateMenu helper        
            }
            else
            {
                //otherwise update game mode
                if (!loadingLevel) //if level is not loading
                {
                    MovePlayer(); //move the player
                    UpdateAnimation(gameTime); //update the animations!

                    // P is only read during gameplay, and the pause screen's G key returns to
                    // screen 7 without reloading anything.
                    if (Keyboard.GetState().IsKeyDown(Keys.P))
                    {
                        screen = 4; //if we have pressed "p" open the pause menu
                    }
                }
                else
                {
                    WinLevel(); //check for a winning event, load new level if successful
                }
            }
                
            base.Update(gameTime);
        }
        // update particle
        private void UpdateParticle(GameTime gameTime)
        {
            // makeParticles is a one-shot request. It is cleared here and turned into a time
            // window, and during that window the effect is reinitialised at playerPos on every
            // update.
            if (makeParticles)
            {
                makeParticles = false;
                particleEffectTimeLeft = particleEffectDuration;
            }
            if (particleEffectTimeLeft > 0)
            {
                particleEffectTimeLeft -= gameTime.ElapsedGameTime.Milliseconds;
                pEffect.Initialize(playerPos);
            }
            
            pEffect.Update(gameTime);
        }
        

        protected void UpdateMenu(GameTime gameTime)
        {
            //where magic happens
            if (screen == 0)
            {
                titleScreenRemainingTime -= gameTime.ElapsedGameTime.Milliseconds; //update splash screen time left

                //end splash (move to menu) after a certain time or on a keypress
                if (titleScreenRemainingTime <= 0 || Keyboard.GetState().IsKeyDown(Keys.M))
                {
                    screen = 1; //move to the main menu
                    titleScreenRemainingTime = titleScreenDelay; //reset timer
                }
            } else if (screen == 1) //main menu
            {
                //check for keypresses to nav menus
                if (Keyboard.GetState().IsKeyDown(Keys.G))
                {
                    screen = 7; //activate game mode
                    if (musicOn)
                    {
                        MediaPlayer.Play(bgMusicGame); //start up the game music, restart if we came from pause screen
                    }
                }
                else if (Keyboard.GetState().IsKeyDown(Keys.Z))
                {
                    screen = 2; //activate credits screen
                }
                else if (Keyboard.GetState().IsKeyDown(Keys.C))
                {
                    screen = 3; //activate controls screen
                }
                else if (Keyboard.GetState().IsKeyDown(Keys.O))
                {
                    screen = 5; //activate the options screen
                }
                else if (Keyboard.GetState().IsKeyDown(Keys.Q))
                {
                    Exit(); //quit the game
                }
            } else if (screen == 2) //credits menu
            {
                if (Keyboard.GetState().IsKeyDown(Keys.M)) //return to menu
                {
                    screen = 1;
                }
            } else if (screen == 3) //controls menu
            {
                if (Keyboard.GetState().IsKeyDown(Keys.M)) //return to menu
                {
                    screen = 1;
                }
            } else if (screen == 4) //pause menu
            {
                if (Keyboard.GetState().IsKeyDown(Keys.M)) //return to menu
                {
                    if (musicOn)
                    {
                        MediaPlayer.Play(bgMusicMenu); //start up the terrible menu music
                    }
                    score = 0; //reset score
                    // Every entry is cleared, then index 6 is set again to restore the state from
                    // Initialize.
                    for (int i = 0; i < sparklysObtained.GetLength(0); i++)
                    {
                        sparklysObtained[i] = 0; //return sparklys to unobtained state
                    }
                    sparklysObtained[6] = 1; //reinit the start state
                    currentLevel = 1; //reset player location to level 1
                    // Score and sparklies must be cleared before InitMap, because InitBackground
                    // reads sparklysObtained.
                    screen = 0; //run this first to avoid screen collision check winning the game instantly
                    InitMap(currentLevel); //reinit map
                    screen = 1; //reset screen to 1

                }
                else if (Keyboard.GetState().IsKeyDown(Keys.G))
                {
                    screen = 7; //activate game mode

                }
            } else if (screen == 5) //options menu
            {
                if (Keyboard.GetState().IsKeyDown(Keys.M)) //return to menu
                {
                    screen = 1;
                }
                else if (Keyboard.GetState().IsKeyDown(Keys.L))
                {
                    screen = 6; //go to language menu

                } else if (Keyboard.GetState().IsKeyDown(Keys.S))
                {
                    //toggle music
                    if (musicOn)
                    {
                        MediaPlayer.Stop();
                        musicOn = false;
                    } else
                    {
                        MediaPlayer.Play(bgMusicMenu);
                        musicOn = true;
                    }
                    
                    screen = 1; //return to menu
                }

            } else if (screen == 6) //language menu
            {
                if (Keyboard.GetState().IsKeyDown(Keys.E))
                {
                    currentLanguage = "english";
                    LoadText();
                    screen = 5;
                } else if (Keyboard.GetState().IsKeyDown(Keys.F))
                {
                    currentLanguage = "french";
                    LoadText();
                    screen = 5;
                }
            }
           
        }


        /// <summary>
        /// Horizontal moves are applied first, then CheckFalling handles vertical movement using
        /// the same newPos. Each axis is pushed back separately, one pixel at a time, until no
        /// corner is in a wall.
        /// </summary>
        protected void MovePlayer()
        {
            Vector2 newPos = playerPos;      

            //check left
            KeyboardState newState = Keyboard.GetState();
            if (newState.IsKeyDown(Keys.Left)){
                newPos.X -= speed; //move over temporarily
                //move the player back to the edge of the hazard or obstacle
                while (CheckCorners(newPos) == false && loadingLevel == false) //loading check short circuits
                {
                    newPos.X += 1;
                }
            }
            //check for right moves
            newState = Keyboard.GetState();
            if (newState.IsKeyDown(Keys.Right))
            {
                newPos.X += speed; //move over temporarily
                //move the player back to the edge of the hazard or obstacle
                while (CheckCorners(newPos) == false && loadingLevel == false)
                {
                    newPos.X -= 1;
                }
            }
            // While a level is loading, the position is left as it was so the player cannot move
            // onto the next map's coordinates.
            if (loadingLevel == false)
            {
                playerPos.X = newPos.X;
                CheckFalling(newPos); //apply gravity, or check for jump if on the ground
                
            } else
            {
                newPos = playerPos; //prevent movement if loading a level
                return;
            }

            if (shouldKillPlayer)
            {
                ResetPlayer();//reset the player if it hit a hazard
            }
            
        }

        private void CheckFalling(Vector2 newPos)
        {
            // The player is airborne while ySpeed is nonzero or grounded is false. Only in the
            // other case is Up read, so a jump can start only from the ground.
            if (ySpeed != 0 || grounded != true)
            {
                //currently in the air. should not be able to jump yet
                ySpeed += gravity; //apply gravity to the player
                newPos.Y += ySpeed; //new movement calculation
                if(CheckCorners(newPos) == false) //will the player move into a wall?
                {
                    // Negative ySpeed means moving up, so the player is pushed down out of the
                    // ceiling. Falling pushes up onto the floor and marks the player grounded.
                    if (ySpeed < 0) //are we currently jumping?
                    {
                        //move down until we are out of the ceiling
                        while (CheckCorners(newPos) == false)
                        {
                            newPos.Y += 1;
                        }
                        ySpeed = 0; //also reset yspeed here
                    } else //otherwise we are falling
                    {
                        while (CheckCorners(newPos) == false)
                        {
                            newPos.Y -= 1;
                        }
                        ySpeed = 0;
                        grounded = true;
                    }
                    
                } 
            }
            else
            {
                //on the ground, check for jump
                if (Keyboard.GetState().IsKeyDown(Keys.Up))
                {
                    // A jump starts at -24 and gravity adds 1 per update before moving, so the
                    // rise is 23 + 22 + ... + 1 = 276 pixels, just over two tiles.
                    ySpeed = jumpSpeed; //reset speed to jump
                    grounded = false; //no longer touching ground
                }
                else if (CheckCorners(new Vector2(newPos.X, newPos.Y + 1)))
                {
                    grounded = false; //walked off an edge: nothing underfoot, so fall from the next update
                }
            }
            if (loadingLevel == false)
            {
                playerPos.Y = newPos.Y; //set the players position
            }
            else
            {
                newPos = playerPos; //otherwise do not move player if loading a level
            }

        }
        
        //check for collisions with the walls
        private bool CheckCorners(Vector2 newPos)
        {
            //take grid locations (x/y - size) for each corners
            int leftColumn, topRow, rightColumn, bottomRow;
            int topLeft, topRight, bottomLeft, bottomRight; 
            
            //overflow prevention (memory protected crashes)
            if (loadingLevel == true)
            {
                return true; //exit out of this loop if no longer in a valid game state
            }

            //set grid locations
            leftColumn = (int)newPos.X / tilePixelSize;
            rightColumn = ((int)newPos.X + playerSize - 1) / tilePixelSize; //should be 1 away from end of drawn image
            topRow = (int)newPos.Y / tilePixelSize;
            bottomRow = ((int)newPos.Y + playerSize - 1) / tilePixelSize;

            // Tile index = column + width * row, matching the row-major layout from InitMap.
            topLeft = leftColumn + (mapTileWidth * topRow);
            topRight = rightColumn + (mapTileWidth * topRow);
            bottomLeft = leftColumn + (mapTileWidth * bottomRow);
            bottomRight = rightColumn + (mapTileWidth * bottomRow);
            // The bounds test must come before any mapTiles read. Indexes off the map would throw,
            // so this case is treated as death instead.
            if(topLeft < 0 || topRight < 0 || bottomLeft < 0 || bottomRight < 0 || topLeft >= mapTileWidth * mapTileHeight || topRight >= mapTileWidth * mapTileHeight || bottomLeft >= mapTileWidth * mapTileHeight || bottomRight >= mapTileWidth * mapTileHeight)
            {
                //if too high or too far left or right, kill the player!
                shouldKillPlayer = true;
                return true;
            }
            // A hazard is tested before the finish and the walls, so touching a hazard and the
            // goal in the same move kills rather than wins.
            if (mapTiles[topLeft] == (int)TileType.hazard || mapTiles[bottomLeft] == (int)TileType.hazard || mapTiles[topRight] == (int)TileType.hazard || mapTiles[bottomRight] == (int)TileType.hazard)
            {
                //kill player on hazard collision
                shouldKillPlayer = true;
                return true;
            }
            // score rises once per call that touches any sparkly, however many corners share it.
            // The tiles are then cleared so the next call does not count them again.
            if (mapTiles[topLeft] == (int)TileType.sparkly || mapTiles[bottomLeft] == (int)TileType.sparkly || mapTiles[topRight] == (int)TileType.sparkly || mapTiles[bottomRight] == (int)TileType.sparkly)
            {
                //pickup sparkly
                score++;
                sparklysObtained[currentLevel] = 1;
                if (mapTiles[topLeft] == (int)TileType.sparkly)
                {
                    mapTiles[topLeft] = (int)TileType.air;
                }
                if (mapTiles[bottomLeft] == (int)TileType.sparkly)
                {
                    mapTiles[bottomLeft] = (int)TileType.air;
                }
                if (mapTiles[topRight] == (int)TileType.sparkly)
                {
                    mapTiles[topRight] = (int)TileType.air;
                }
                if (mapTiles[bottomRight] == (int)TileType.sparkly)
                {
                    mapTiles[bottomRight] = (int)TileType.air;
                }
            }
            // Reaching the finish returns true before the wall test, and the level change waits
            // for the next Update.
            if (mapTiles[topLeft] == (int)TileType.finish || mapTiles[bottomLeft] == (int)TileType.finish || mapTiles[topRight] == (int)TileType.finish || mapTiles[bottomRight] == (int)TileType.finish)
            {
                
                if (loadingLevel == false)
                {
                    loadingLevel = true; //load a new level on the next update
                    return true;
                }
                
                
            }
            if (mapTiles[topLeft] == (int)TileType.wall || mapTiles[bottomLeft] == (int)TileType.wall || mapTiles[topRight] == (int)TileType.wall || mapTiles[bottomRight] == (int)TileType.wall)
            {
                return false; //a corner is inside a wall. the player is moved back before moving on
            }
            return true; //no collision detected. move on!
        }
        /// <summary>
        /// Runs while loadingLevel is set. Finishing level 5 with fewer than 5 sparklies goes to
        /// level 7, the bad ending. Finishing level 6 or 7 resets the whole game. Any other level
        /// advances by one.
        /// </summary>
        protected void WinLevel()
        {
            if ((currentLevel == 5) && (score < 5)){
                if (musicOn)
                {
                    MediaPlayer.Play(badEndMusic); //play the badend music
                }
                currentLevel = 7; //load the bad ending instead of normal gameplay
                InitMap(currentLevel);
                loadingLevel = false;
            } else if (currentLevel > 5)
            {
                WinGame(); //reset the game, show credits
            } else
            {
                currentLevel++;
                InitMap(currentLevel);
                loadingLevel = false;
                
            }
            // This is checked after the level change, so the music starts on entering level 6. The
            // bad-ending route sets level 7 and never plays it.
            if ((currentLevel == 6) && musicOn)
            {
                MediaPlayer.Play(goodEndMusic); //play the good end music
            }
        }
        /// <summary>
        /// Returns to the title screen with score, sparklies and level reset, the same reset the
        /// pause menu's M key does.
        /// </summary>
        private void WinGame()
        {
            loadingLevel = false;
            score = 0;
            for (int i = 0; i < sparklysObtained.GetLength(0); i++)
            {
                sparklysObtained[i] = 0;
            }
            // Index 6 is set back to 1 after clearing, matching Initialize.
            sparklysObtained[6] = 1;
            currentLevel = 1;
            screen = 0;
            InitMap(currentLevel);
            
        }

        /// <summary>
        /// Hazard animation!
        /// </summary>
        /// <param name="gameTime"></param>
        protected void UpdateAnimation (GameTime gameTime)
        {
            hazardMsUntilNextCel -= gameTime.ElapsedGameTime.Milliseconds; //deduct frame time
            if (hazardMsUntilNextCel<=0) //only change once each x ms of gametime
            {
                hazardCurrentCel += 1;
                hazardMsUntilNextCel = msPerCel; //reset timer
            }

            sparklyMsUntilNextCel -= gameTime.ElapsedGameTime.Milliseconds; //deduct frame time
            if (sparklyMsUntilNextCel <= 0) //only change once each x ms of gametime
            {
                sparklyCurrentCel += 1;
                sparklyMsUntilNextCel = msPerCel; //reset timer
            }
            
            //reset cels to 1 if the last cel has been drawn
            if (hazardCurrentCel >= hazardNumberOfCels)
                hazardCurrentCel = 1;

            // the x location is the width of the cel times the current cel
            hazardCurrentCelLocation.X = hazardCurrentCelLocation.Width * hazardCurrentCel;

            //reset cels to 0 if the last cel has been drawn
            if (sparklyCurrentCel >= sparklyNumberOfCels)
                sparklyCurrentCel = 0;

            // the x location is the width of the cel times the current cel
            sparklyCurrentCelLocation.X = sparklyCurrentCelLocation.Width * sparklyCurrentCel;
        }
        ///<summary>
        ///  Respawns player at start location on level
        ///  </summary> 
        protected void ResetPlayer()
        {
            playerGridPos = startPos;
            playerPos.X = startPos.X * tilePixelSize;
            playerPos.Y = startPos.Y * tilePixelSize;
            ySpeed = 0;
            // Starting ungrounded makes CheckFalling apply gravity first, which settles the player
            // onto the floor before a jump is allowed.
            grounded = false; //player just died while jumping. can't jump now!
            shouldKillPlayer = false; //reset kill check
            // Respawning triggers the particle burst, which UpdateParticle runs for
            // particleEffectDuration ms around playerPos.
            makeParticles = true;
        }

        /// <summary>
        /// This is called when the game should draw itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Draw(GameTime gameTime)
        {
            RenderTargetBinding[] oldTargets = GraphicsDevice.GetRenderTargets();

            // The background goes to an offscreen target first so it can pass through the circle
            // effect when copied back. Level 6 skips the clear and the background, and the screen
            // is cleared to blue instead further down.
            GraphicsDevice.SetRenderTarget(tempTarget);
            if(currentLevel != 6){
                GraphicsDevice.Clear(Color.Black);
                //draw the previous level in the background if possible
                if ((currentLevel - 1 > 0) && (screen == 7))
                {
                    // At scale 0.25 with a pad of 960 by 640, the background starts at 240, 160 on
                    // screen. A 15-wide map then spans 15 * 128 * 0.25 = 480 pixels, centred in
                    // the 960-wide window.
                    DrawBackground(gameScale/2); //draw the previous background map with scale modifications
                }
            }
            

            GraphicsDevice.SetRenderTargets(oldTargets);

            //effect injected here
            spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend);
            circleEffect.CurrentTechnique.Passes[0].Apply();
            spriteBatch.Draw(tempTarget, new Rectangle(0, 0, tempTarget.Width, tempTarget.Height), Color.White);
            spriteBatch.End();

            if(currentLevel == 6)
                GraphicsDevice.Clear(Color.CornflowerBlue);
            // At gameScale 0.5, each 128-pixel tile draws as 64 pixels, so a 15x10 map fills
            // exactly the 960x640 back buffer.
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied, SamplerState.PointClamp, DepthStencilState.Default, RasterizerState.CullNone,null, Matrix.CreateScale(gameScale)); 
            
            
            for (int y = 0; y < mapTileHeight; y++)
            {
                for (int x = 0; x < mapTileWidth; x++)
                {
                    //get the current rectangle
                    int xCoord = x * tilePixelSize;
                    int yCoord = y * tilePixelSize;
                    int mapCode = mapTiles[(y * mapTileWidth) + x];
                    if (mapCode == (int)TileType.wall)
                    {
                        //draw wall
                        spriteBatch.Draw(wallTexture, new Vector2(xCoord, yCoord), new Rectangle(0, 0, tilePixelSize, tilePixelSize), Color.White);
                    } else if (mapCode == (int)TileType.start)
                    {
                        //draw nothing. empty mass of air, baby
                    } else if (mapCode == (int)TileType.finish)
                    {
                        //draw goal
                        spriteBatch.Draw(goalTexture, new Vector2(xCoord, yCoord), new Rectangle(0, 0, tilePixelSize, tilePixelSize), Color.White);
                    } else if (mapCode == (int)TileType.hazard)
                    {
                        //draw hazard with animations
                        spriteBatch.Draw(hazardTexture, new Vector2(xCoord, yCoord), new Rectangle(hazardCurrentCelLocation.X, hazardCurrentCelLocation.Y, tilePixelSize, tilePixelSize), Color.White);
                    } else if (mapCode == (int)TileType.sparkly)
                    {
                        spriteBatch.Draw(sparklyTexture, new Vector2(xCoord, yCoord), new Rectangle(sparklyCurrentCelLocation.X, sparklyCurrentCelLocation.Y, tilePixelSize, tilePixelSize), Color.White);
                    }
                }
            }
            //Player must be drawn after tile maps to ensure they are on top
            spriteBatch.Draw(playerTexture, new Vector2(playerPos.X, playerPos.Y), new Rectangle(0, 0, playerSize, playerSize), Color.White);

            spriteBatch.End();

            //Particles
            pEffect.Draw(spriteBatch);
            // Menu screens redraw the circle pass over the level and then the text on top. The
            // game is still drawn behind every menu.
            if (screen < 7)
            {
                //circle effect
                GraphicsDevice.SetRenderTargets(oldTargets);
                spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend);
                circleEffect.CurrentTechnique.Passes[0].Apply();
                spriteBatch.Draw(tempTarget, new Rectangle(0, 0, tempTarget.Width, tempTarget.Height), Color.White);
        
                spriteBatch.End();

                DrawScreen();
            }
            base.Draw(gameTime);
        }
        //used for backgrounds
        protected void DrawBackground(float scale)
        {
            // all tiles are square, so width and height are 128
            //draw tiles that correspond to the current grid in bg array for level - 1, set a background scale as a parameter
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied, SamplerState.PointClamp, DepthStencilState.Default, RasterizerState.CullNone, null, Matrix.CreateScale(scale));
            //offset of the drawn background map
            int padX = 960;
            int padY = 640;
            for (int i = 0; i < mapTileHeight; i++)
            {
                for (int j = 0; j < mapTileWidth; j++)
                {
                    //get the current rectangle
                    int x = j * tilePixelSize + padX;
                    int y = i * tilePixelSize + padY; 
                    int mapCode = bgMap[(i * mapTileWidth) + j];
                    if (mapCode == (int)TileType.wall)
                    {
                        //draw wall
                        spriteBatch.Draw(wallTexture, new Vector2(x, y), new Rectangle(0, 0, tilePixelSize, tilePixelSize), Color.White);
                    }
                    else if (mapCode == (int)TileType.start)
                    {
                        //draw nothing. empty mass of air, baby
                    }
                    else if (mapCode == (int)TileType.finish)
                    {
                        //draw goal
                        spriteBatch.Draw(goalTexture, new Vector2(x, y), new Rectangle(0, 0, tilePixelSize, tilePixelSize), Color.White);
                    }
                    else if (mapCode == (int)TileType.hazard)
                    {
                        //draw hazard with animations
                        spriteBatch.Draw(hazardTexture, new Vector2(x, y), new Rectangle(hazardCurrentCelLocation.X, hazardCurrentCelLocation.Y, tilePixelSize, tilePixelSize), Color.White);
                    }
                    else if (mapCode == (int)TileType.sparkly)
                    {
                        spriteBatch.Draw(sparklyTexture, new Vector2(x, y), new Rectangle(sparklyCurrentCelLocation.X, sparklyCurrentCelLocation.Y, tilePixelSize, tilePixelSize), Color.White);
                    }
                }

            }
            spriteBatch.End();
        }

        // draws the text of the menu screens, scaled up by 2
        protected void DrawScreen()
        {
            // call the SpriteBatch Begin() method without a texture
            spriteBatch.Begin(SpriteSortMode.Deferred,BlendState.NonPremultiplied,SamplerState.PointClamp,DepthStencilState.Default,RasterizerState.CullNone,null,Matrix.CreateScale(2.0f));


            if (screen == 0)
            {
                // The alpha is 4000 - 2 * remaining, clamped by Color to 0 to 255. It stays at 0
                // until 2000 ms have passed and reaches 255 at about 2128 ms.
                spriteBatch.DrawString(graphFont, gameTitle, new Vector2(180, 100), new Color(255, 255, 255, titleScreenDelay - 2*titleScreenRemainingTime));
            } else if(screen == 1)
            {
                spriteBatch.DrawString(graphFont, mainMenuText[0], new Vector2(20, 20), new Color(189, 140, 191));
                // Entry 0 is the heading. Each later line steps right and down diagonally.
                for (int i = 1; i < mainMenuText.GetLength(0); ++i)
                {
                    spriteBatch.DrawString(graphFont, mainMenuText[i], new Vector2(20 * i + 20, 20 * i + 20), new Color(189, 140, 191));
                }
                
            } else if (screen == 2)
            {
                spriteBatch.DrawString(graphFont, creditsText[0], new Vector2(20, 20), new Color(191, 249, 255));
                for (int i = 1; i < creditsText.GetLength(0); ++i)
                {
                    spriteBatch.DrawString(graphFont, creditsText[i], new Vector2(15 * i + 20, 20 * i + 20), new Color(191, 249, 255));
                }
            } else if (screen == 3)
            {
                spriteBatch.DrawString(graphFont, controlsText[0], new Vector2(20, 20), new Color(251, 184, 255));
                for (int i = 1; i < controlsText.GetLength(0); ++i)
                {
                    spriteBatch.DrawString(graphFont, controlsText[i], new Vector2(20 * i + 20, 20 * i + 20), new Color(251, 184, 255));
                }
            } else if (screen == 4)
            {
                // levelNames has 8 entries so that it can be indexed directly by currentLevel,
                // from 1 up to 7.
                spriteBatch.DrawString(graphFont, levelNames[currentLevel], new Vector2(20, 20), Color.White);
                spriteBatch.DrawString(graphFont, pauseText[0], new Vector2(40, 40), Color.White);
                
                for (int i = 1; i < pauseText.GetLength(0); ++i)
                {
                    spriteBatch.DrawString(graphFont, pauseText[i], new Vector2(20 * i + 40, 20 * i + 40), Color.White);
                }
            } else if (screen == 5)
            {
                spriteBatch.DrawString(graphFont, optionsText[0], new Vector2(20, 20), new Color(255, 248, 153));
                for (int i = 1; i < optionsText.GetLength(0); ++i)
                {
                    spriteBatch.DrawString(graphFont, optionsText[i], new Vector2(20 * i + 20, 20 * i + 20), new Color(255, 248, 153));
                }
            } else if (screen == 6)
            {
                spriteBatch.DrawString(graphFont, languageText[0], new Vector2(20, 20), new Color(180, 250, 171));
                for (int i = 1; i < languageText.GetLength(0); ++i)
                {
                    spriteBatch.DrawString(graphFont, languageText[i], new Vector2(20 * i + 20, 20 * i + 20), new Color(180, 250, 171));
                }
            }
            spriteBatch.End();

        }
        
    }
}
