// Tile - абстрактный класс, наследуется от BaseObject, реализует интерфейс ITile.
//Корректность размещения объекта на карте проверяется в классе карты.
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using PhantomEngine2D.BaseObjects;

namespace PhantomEngine2D.Map2D
{
    /// <summary>
    /// A BaseObject whose pixel position is derived from a cell index, with that index kept for map
    /// lookups.
    /// </summary>
    public abstract class Tile : BaseObject, ITile
    {
        private int _xOnMap;
        private int _yOnMap;
        
        public int X_On_Map
        {
            get { return _xOnMap; }
            private set { _xOnMap = value; }
        }
        
        public int Y_On_Map
        {
            get { return _yOnMap; }
            private set { _yOnMap = value; }
        }
        /// <summary>
        /// Built from the stored cell indices on each read.
        /// </summary>
        public Point PosOnMap
        {
            get
            {
                return new Point(_xOnMap, _yOnMap);
            }
            private set
            {
                
            }
        }



        /// <summary>
        /// Pixel position is cell index times size from the origin: cell (3,2) at 32x32 starts at
        /// (96,64). No map offset is added here.
        /// </summary>
        public Tile(int X_On_Map, int Y_On_Map, Texture2D[] texture, int width, int height ) : base(X_On_Map * width, Y_On_Map * height, texture, width, height)
        {
            this.X_On_Map = X_On_Map;
            this.Y_On_Map = Y_On_Map;
        }

        public Tile(int X_On_Map, int Y_On_Map, Texture2D texture, int width, int height) : this(X_On_Map, Y_On_Map, new Texture2D[] { texture}, width, height)
        {
        }
    }
}
