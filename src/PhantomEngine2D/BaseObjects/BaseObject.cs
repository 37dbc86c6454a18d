/*
 * Animates and draws one sprite from an array of frame textures. The single-texture constructor
 * wraps its texture in a one-frame array, so Frames, Update and Draw always work on an array.
 * Update adds elapsed time to _frameTimer and moves currentFrame, which Draw uses to pick the
 * texture. StopAnimate freezes the current frame, but Draw keeps showing it. Pos, width and height
 * give Rect_In_World, the destination rectangle of every draw.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace PhantomEngine2D.BaseObjects
{
    /// <summary>
    /// A sprite at a pixel position with one texture per animation frame. Update moves on one
    /// frame each TimeForFrame milliseconds and wraps to the first; Draw stretches the current
    /// frame over Rect_In_World. An inactive object neither updates nor draws.
    /// </summary>
    public class BaseObject : IBaseObject
    {
        protected int width, height;
        protected int currentFrame;
        protected Color _color = Color.White;

        private Vector2 _pos;
        private readonly Texture2D[] _texture;
        /// <summary>
        /// Integer division makes the default 33 ms, so fps reads back as 30.
        /// </summary>
        private int _timeForFrame = 1000 / 30;
        private int _frameTimer;
        private bool _animate = true;

        public BaseObject(int X, int Y, Texture2D texture, int width, int height) : this(X, Y, new Texture2D[] { texture }, width, height)
        {
        }

        public BaseObject(int X, int Y, Texture2D[] texture, int width, int height)
        {
            _pos = new Vector2(X, Y);
            _texture = texture;
            this.width = width;
            this.height = height;
            IsActive = true;
        }

        public virtual Vector2 Pos
        {
            get { return _pos; }
            set { _pos = value; }
        }

        public Vector2 Size
        {
            get { return new Vector2(width, height); }
        }

        public int Frames
        {
            get { return _texture.Length; }
        }

        /// <summary>
        /// Milliseconds a frame stays on screen; fps is the same rate said the other way.
        /// </summary>
        public int TimeForFrame
        {
            get { return _timeForFrame; }
            set { _timeForFrame = value; }
        }

        /// <summary>
        /// Both directions divide integers and round down: setting fps to 60 stores 16 ms, which
        /// fps then reads back as 62.
        /// </summary>
        public int fps
        {
            get { return 1000 / _timeForFrame; }
            set { _timeForFrame = 1000 / value; }
        }

        public float Rotation { get; set; }
        public float LayerDepth { get; set; }
        public SpriteEffects Effects { get; set; }

        public Texture2D[] Texture
        {
            get { return _texture; }
        }

        public Color Color
        {
            get { return _color; }
            set { _color = value; }
        }

        /// <summary>
        /// Get-only and never assigned here, so it stays (0,0) and Rotation turns the sprite about
        /// the top-left of Rect_In_World.
        /// </summary>
        public Vector2 Origin { get; }

        public Rectangle Rect_In_World
        {
            // The casts truncate Pos, so the sprite is drawn at whole pixels.
            get { return new Rectangle((int)Pos.X, (int)Pos.Y, width, height); }
        }

        public bool IsActive { get; set; }

        public void StartAnimate()
        {
            _animate = true;
        }

        public void StopAnimate()
        {
            _animate = false;
        }

        public virtual void Update(GameTime gameTime)
        {
            if (!IsActive || !_animate)
                return;

            // Fractions of a millisecond are dropped on each call, so an update of 16.7 ms adds
            // only 16.
            _frameTimer += (int)gameTime.ElapsedGameTime.TotalMilliseconds;
            if (_frameTimer >= _timeForFrame)
            {
                // Subtracting keeps the overshoot for the next frame. One call advances at most
                // one frame, so a long pause does not skip frames.
                _frameTimer -= _timeForFrame;
                currentFrame++;
                if (currentFrame >= Frames)
                    currentFrame = 0;
            }
        }

        public virtual void Draw(SpriteBatch spriteBatch, GameTime gameTime)
        {
            if (!IsActive)
                return;

            spriteBatch.Draw(_texture[currentFrame], Rect_In_World, null, _color, Rotation, Origin, Effects, LayerDepth);
        }
    }
}
