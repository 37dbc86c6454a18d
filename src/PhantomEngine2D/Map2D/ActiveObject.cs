// ActiveObject - мыльная реализация IActiveObject, абстрактный класс для активных объектов

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace PhantomEngine2D.Map2D
{
    /// <summary>
    /// A Tile that also carries an integer id, fixed when the object is built and readable through
    /// Id.
    /// </summary>
    internal abstract class ActiveObject : Tile, IActiveObject
    {
        private int _id;

        public int Id
        {
            get { return _id; }
        }

        public ActiveObject(int X, int Y, Texture2D[] texture, int width, int height, int id) : base(X, Y, texture, width, height)
        {
            _id = id;
        }

        /// <summary>
        /// Single-texture form: wraps the texture in a one-element array and passes all other
        /// arguments on unchanged.
        /// </summary>
        public ActiveObject(int X, int Y, Texture2D texture, int width, int height, int id) : this(X, Y, new Texture2D[] { texture }, width, height, id)
        {
        }
    }
}
