// MovableBaseObject - Реализует базовое перемещение объекта по карте от места в другое
//наследуется от Tile
//Можно задать массив Point для составления пути, после его достижения IsMoving = false.
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace PhantomEngine2D.Map2D
{
    public abstract class MovableBaseObject : Tile
    {
        public bool IsMoving
        {
            get { return _isMoving; }
            private set { _isMoving = value; }
        }
        public Vector2 Direction { get => direction; set {direction = value; } }

        /// <summary>
        /// This field is static. SetMovingSpeed on any instance changes the speed and the arrival
        /// radius of all of them, and the last object constructed decides the starting value.
        /// </summary>
        protected static float moveSpeed = 100;
        public static float MoveSpeed { get => moveSpeed; }


        /// <summary>
        /// The caller's array itself is kept, so changing it during a move changes later waypoints.
        /// </summary>
        private Point[] movepath;
        /// <summary>
        /// Index of the waypoint currently being approached.
        /// </summary>
        private int posinmovepath;
        /// <summary>
        /// Pixel offset added to every waypoint's cell position.
        /// </summary>
        private int shiftX, shiftY;

        private bool _isMoving;

        public delegate void OnFinishHandler(object sender);
        public event OnFinishHandler OnFinish;

        protected Vector2 direction;
        private Vector2 destination, location;

        public Vector2 Destination { get => destination; }
        public Vector2 Location { get => location; }
        public float DistanceToDestination
        {
            get { return Vector2.Distance(location, destination); }
        }

        /// <summary>
        /// Arrival radius; SetMovingSpeed sets it to speed / 30.
        /// </summary>
        private static float atDestinationLimit = 6;
        public bool AtDestination
        {
            get
            {
                return DistanceToDestination < atDestinationLimit;
            }
        }


        /// <summary>
        /// Tile starts at cell (1,1); the object stays inactive until MoveToPath places it. A 32x32
        /// object gets speed sqrt(2048) * 4, about 181 pixels per second, and a radius of about 6.
        /// </summary>
        public MovableBaseObject(int shiftX, int shiftY, Texture2D[] texture, int width, int height) : base(1, 1, texture, width, height)
        {
            IsActive = false;

            SetMovingSpeed((float)Math.Sqrt(width * width + height * height) * 4);
            IsMoving = false;

            this.shiftX = shiftX;
            this.shiftY = shiftY;
        }

        public void SetMovingSpeed(float speed)
        {
            moveSpeed = speed;
            atDestinationLimit = moveSpeed / 30;
        }

        public MovableBaseObject(int shiftX, int shiftY, Texture2D texture, int width, int height) : this(shiftX, shiftY, new Texture2D[] { texture }, width, height)
        {
        }

        public void MoveToPath(Point[] movepath)
        {
            if (movepath == null)
                return;
            if (movepath.Count() < 2)
                return;

            this.movepath = movepath;

            // Waypoint 0 is the start, so the first target is waypoint 1.
            posinmovepath = 1;

            // Cell to pixels: width 32, shift 10 and cell X 3 give 106.
            location.X = width * movepath[0].X + shiftX;
            location.Y = height * movepath[0].Y + shiftY;
            Pos = location;

            destination.X = width * movepath[1].X + shiftX;
            destination.Y = height * movepath[1].Y + shiftY;


            IsMoving = true;
            IsActive = true;
        }

        public void StopMove()
        {
            // Stops where it is without raising OnFinish; IsActive is left as it was.
            _isMoving = false;
            movepath = null;
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);

            float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;

            if (_isMoving)
            {
                if (!AtDestination)
                {
                    // Unit vector from location toward destination; the step is speed times
                    // elapsed seconds, and any value set through Direction is overwritten here.
                    direction = -(location - destination);
                    direction.Normalize();

                    location += Direction * MoveSpeed * elapsed;
                    Pos = location;
                }
                else
                {
                    // Once within the radius, the next frame heads for the next waypoint; location
                    // is not snapped, so small offsets carry over.
                    posinmovepath++;
                    if (posinmovepath < movepath.Count())
                    {
                        destination.X = width * movepath[posinmovepath].X + shiftX;
                        destination.Y = height * movepath[posinmovepath].Y + shiftY;
                    }
                    else
                    {
                        // After the last waypoint, moving stops and OnFinish fires once; the
                        // object stays active.
                        _isMoving = false;
                        if (OnFinish != null)
                        {
                            OnFinish(this);
                        }
                    }
                }
            }
        }

        public override void Draw(SpriteBatch spriteBatch, GameTime gameTime)
        {
            base.Draw(spriteBatch, gameTime);
        }

    }

}
