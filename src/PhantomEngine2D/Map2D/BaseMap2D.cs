// PhantomEngine2D.Map2D.BaseMap2D - абстрактный класс, содержит реализацию интерфейса IBaseMap2D и хранит основные данные: размер карты, массив активных объектов на ней, размер тайлов (они все должны быть одного размера), файл текстуры тайлов и т.п.

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace PhantomEngine2D.Map2D
{
    public abstract class BaseMap2D : IBaseMap2D
    {
        /// <summary>
        /// One hit rectangle per cell, in screen pixels, used to map a mouse position to a cell;
        /// rebuilt by GenerateNewMap.
        /// </summary>
        protected List<Struct4MouseC> Struct4MouseClist;

        //id объекта равен 0, это пустая позиция, на таких позициями может находиться любой объект
        protected int[,] map2d;
        /// <summary>
        /// Objects with a position and id that _save writes out; DeleteObject and GenerateNewMap
        /// remove entries, and AddObject here only writes the id grid.
        /// </summary>
        protected List<IActiveObject> activeObjects = new List<IActiveObject>();

        #region FullGraphicMap
        protected List<BGTile> BGTiles = new List<BGTile>();
        protected Texture2D[] _bgTileTexture;
        protected Texture2D _bgTexture;
        #endregion

        #region Size and position on screen
        protected Point MapSizeInCells;
        protected float tilewidth, tileheight;
        protected Rectangle _rect;
        /// <summary>
        /// Setting this replaces _rect, but hit rectangles, background tiles and tile size keep the
        /// values computed when they were built; GenerateNewMap recomputes them from the new
        /// rectangle.
        /// </summary>
        public Rectangle SetRect
        {
            private get { return default(Rectangle); }
            set
            {
                _rect = value;
            }
        }
        public void SetBgTexture(Texture2D t)
        {
            _bgTexture = t;
            if(t != null)
            {
                _DrawBg = true;
            }
            else
            {
                _DrawBg = false;
            }
        }
        public void SetBgTileTexture(Texture2D t)
        {
            // The same one-element array is shared by every background tile that GenerateBgTiles
            // creates.
            _bgTileTexture = new Texture2D[] { t };
            if (t != null)
            {
                _DrawBgTiles = true;
                GenerateBgTiles();
            }
            else
            {
                _DrawBgTiles = false;
            }
        }

        public Vector2 GetMapPos()
        {
            return new Vector2( _rect.X,_rect.Y);
        }
        public Point GetMapPosPoint()
        {
            return _rect.Location;
        }


        #endregion

        private bool _DrawBg;
        private bool _DrawBgTiles;

        /// <summary>
        /// MapSizeInCells is set before the texture setters so GenerateBgTiles has cell counts;
        /// tile size is still zero then, and GenerateNewMap rebuilds the tiles afterwards with real
        /// sizes.
        /// </summary>
        public BaseMap2D(int XCount, int YCount, Texture2D BgTex, Texture2D BgTileTex, Rectangle rect)
        {
            _rect = rect;
            MapSizeInCells = new Point(XCount, YCount);
            SetBgTexture(BgTex);
            SetBgTileTexture(BgTileTex);

            GenerateNewMap(XCount, YCount);
        }

        public void GenerateNewMap(int XCount, int YCount)
        {
            MapSizeInCells = new Point(XCount, YCount);
            // Integer division before the float store, so any leftover pixels go unused: 800 / 3
            // gives 266 per cell. A count of zero throws DivideByZeroException.
            tilewidth = _rect.Width / MapSizeInCells.X;
            tileheight = _rect.Height / MapSizeInCells.Y;

            // A new array starts all zero, so every cell begins empty.
            map2d = new int[MapSizeInCells.X, MapSizeInCells.Y];
            Struct4MouseClist = new List<Struct4MouseC>();
            
            for (int x = 0; x < MapSizeInCells.X; x++)
            {
                for (int y = 0; y < MapSizeInCells.Y; y++)
                {
                    var m = new Struct4MouseC(x, y, (int)tilewidth, (int)tileheight, GetMapPos());
                    
                    Struct4MouseClist.Add(m);
                }
            }

            if(_DrawBgTiles )
            {
                GenerateBgTiles();
            }
            

            activeObjects.Clear();
        }
        protected struct Struct4MouseC
        {
            public Rectangle Rect;
            public Point PosOnMap;

            public Struct4MouseC(int X_On_Map, int Y_On_Map, int width, int height, Vector2 shift)
            {

                // Cell index times cell size plus the map's screen offset: cell (2,1), 32x32,
                // shift (100,50) gives a rectangle at (164,82) sized 32x32.
                Rect = new Rectangle(X_On_Map * width + (int)shift.X, Y_On_Map * height + (int)shift.Y, width, height);
                PosOnMap = new Point(X_On_Map, Y_On_Map);
            }
        }

        private void GenerateBgTiles()
        {
            BGTiles = new List<BGTile>();
            for (int x = 0; x < MapSizeInCells.X; x++)
            {
                for (int y = 0; y < MapSizeInCells.Y; y++)
                {
                    BGTile bGTile = new BGTile(x, y, _bgTileTexture, (int)tilewidth, (int)tileheight);
                    // Tile places itself at cell index times size from the origin; adding the map
                    // position moves each tile onto the map's screen rectangle.
                    bGTile.Pos += GetMapPos();
                    BGTiles.Add(bGTile);
                }
            }

        }

        #region Add, Delete, Chek on Map

        public virtual void AddObject(int id, int X_Pos_On_Map, int Y_Pos_On_Map)
        {
            // Id 0 marks an empty cell, so only positive ids can be placed.
            if (id < 1)
                throw new Exception("Id must be greater then 0");
            if (!IsInMap(X_Pos_On_Map, Y_Pos_On_Map))
                throw new Exception("Pos is out of map");
            // An occupied cell is left unchanged without any error.
            if (!IsBisyByObject(X_Pos_On_Map, Y_Pos_On_Map))
            {
                map2d[X_Pos_On_Map, Y_Pos_On_Map] = id;
            }
        }

        public void DeleteObject(int X_Pos_On_Map, int Y_Pos_On_Map)
        {
            if (IsInMap(X_Pos_On_Map, Y_Pos_On_Map))
            {
                map2d[X_Pos_On_Map, Y_Pos_On_Map] = 0;

                // The first object at that cell is removed; if none is there, Remove gets null and
                // the list is unchanged.
                IActiveObject activeObject = activeObjects.Where(obj => obj.Y_On_Map == Y_Pos_On_Map & obj.X_On_Map == X_Pos_On_Map).FirstOrDefault();
                activeObjects.Remove(activeObject);
            }
        }
        
        public void DeleteObject(Point posOnMap)
        {
            DeleteObject(posOnMap.X, posOnMap.Y);
        }
        
        public bool IsInMap(int X_Pos_On_Map, int Y_Pos_On_Map)
        {
            // Accepts 0 to MapSizeInCells minus one on each axis.
            if (X_Pos_On_Map <= -1 | Y_Pos_On_Map <= -1)
                return false;
            if (X_Pos_On_Map >= MapSizeInCells.X | Y_Pos_On_Map >= MapSizeInCells.Y)
                return false;

            return true;
        }

        public bool IsInMap(Point posOnMap)
        {
            return IsInMap(posOnMap.X, posOnMap.Y);
        }
        
        public bool IsBisyByObject(int X_Pos_On_Map, int Y_Pos_On_Map)
        {
            if (!IsInMap(X_Pos_On_Map, Y_Pos_On_Map)) throw new Exception("Pos is out of map");

            // A cell counts as occupied only when its stored id is positive.
            if (MapSizeInCells.X > X_Pos_On_Map & MapSizeInCells.Y > Y_Pos_On_Map && map2d[X_Pos_On_Map, Y_Pos_On_Map] > 0)
            {
                return true;
            }

            return false;
        }
        
        public bool IsBisyByObject(Point pos)
        {
            return IsBisyByObject(pos.X, pos.Y);
        }
        
        /// <summary>
        /// Scans the whole grid; passing 0 counts empty cells, like GetNumFreeCells.
        /// </summary>
        public int GetNumObjectsWithId(int id)
        {
            int num = 0;
            for (int x = 0; x < MapSizeInCells.X; x++)
            {
                for (int y = 0; y < MapSizeInCells.Y; y++)
                {

                    if (map2d[x, y] == id)

                        num++;

                }
            }

            return num;
        }

        protected int GetNumFreeCells()
        {
            int num = 0;
            for (int x = 0; x < MapSizeInCells.X; x++)
            {
                for (int y = 0; y < MapSizeInCells.Y; y++)
                {
                    if (map2d[x, y] == 0)
                        num++;

                }
            }

            return num;
        }

        public int GetObjectIdByMapPos(int X_Pos_On_Map, int Y_Pos_On_Map)
        {
            if (!IsInMap(X_Pos_On_Map, Y_Pos_On_Map)) throw new Exception("Pos is out of map");

            // Returns 0 for an empty cell.
            return map2d[X_Pos_On_Map, Y_Pos_On_Map];
        }

        public int GetObjectIdByMapPos(Point pos)
        {
            return GetObjectIdByMapPos(pos.X, pos.Y);
        }
        #endregion

        public Point GetTileNumberUnderMouse(Vector2 pos)
        {
            // A 1x1 rectangle at the point is tested against each cell in turn, and the first hit
            // wins: with the cell above, (170,90) gives (2,1). Fractional coordinates are cut
            // toward zero by the cast.
            Rectangle m = new Microsoft.Xna.Framework.Rectangle((int)pos.X, (int)pos.Y, 1, 1);

            foreach (var item in Struct4MouseClist)
            {
                Rectangle t = item.Rect;
                if (t.Intersects(m))
                {
                    return item.PosOnMap;
                }
            }

            // Both coordinates -1 mean the point lies outside every cell.
            return new Point(-1);

        }
        public Point GetTileNumberUnderMouse(Point pos)
        {
            Rectangle m = new Microsoft.Xna.Framework.Rectangle(pos.X, pos.Y, 1, 1);

            foreach (var item in Struct4MouseClist)
            {
                Rectangle t = item.Rect;
                if (t.Intersects(m))
                {
                    return item.PosOnMap;
                }
            }

            return new Point(-1);
            
        }

        #region Save & Load Map

        /// <summary>
        /// Format: width and height in cells, then the active-object count, then Id, X, Y per
        /// object, all Int32. The stream is returned with its position at the end.
        /// </summary>
        public virtual MemoryStream _save()
        {
            try
            {
                MemoryStream memoryStream = new MemoryStream();
                BinaryWriter binaryWriter = new BinaryWriter(memoryStream);

                binaryWriter.Write(MapSizeInCells.X);
                binaryWriter.Write(MapSizeInCells.Y);

                binaryWriter.Write(activeObjects.Count);
                for (int i = 0; i < activeObjects.Count; i++)
                {
                    binaryWriter.Write(activeObjects[i].Id);
                    binaryWriter.Write(activeObjects[i].X_On_Map);
                    binaryWriter.Write(activeObjects[i].Y_On_Map);

                }

                return memoryStream;
            }
            catch (Exception)
            {
                // Any failure while writing yields an empty stream.
                return new MemoryStream();
            }

        }

        public virtual bool _Load(MemoryStream memoryStream)
        {
            try
            {
                //Чистка объектов
                for (int i = activeObjects.Count - 1; i >= 0; i--)
                {
                    // Runs backwards because DeleteObject removes entries from the same list.
                    DeleteObject(activeObjects[i].X_On_Map, activeObjects[i].Y_On_Map);
                }

                MemoryStream tmpMemoryStream = new MemoryStream();
                // WriteTo copies the whole buffer whatever the position, so reading happens on a
                // copy and the caller's stream is only rewound to 0.
                memoryStream.WriteTo(tmpMemoryStream);
                tmpMemoryStream.Position = 0;
                BinaryReader binaryReader = new BinaryReader(tmpMemoryStream);
                memoryStream.Position = 0;

                int XCount = binaryReader.ReadInt32();
                int YCount = binaryReader.ReadInt32();

                // Rebuilds the grid at the stored size inside the current _rect, so tile size
                // follows the saved cell counts.
                GenerateNewMap(XCount, YCount);

                #region ActiveObjectsLoad
                var ActiveObjectsCount = binaryReader.ReadInt32();
                for (int i = 0; i < ActiveObjectsCount; i++)
                {
                    int id = binaryReader.ReadInt32();
                    int X_On_Map = binaryReader.ReadInt32();
                    int Y_On_Map = binaryReader.ReadInt32();

                    // Goes through the virtual AddObject, so an override decides what each record
                    // creates; an invalid record throws and the method returns false, with the
                    // grid already rebuilt and earlier records applied.
                    AddObject(id, X_On_Map, Y_On_Map);
                }

                #endregion

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        #endregion

        public virtual void Update(GameTime gameTime)
        {
            // Background tiles are updated even when they are not drawn.
            for (int i = 0; i < BGTiles.Count; i++)
            {
                BGTiles[i].Update(gameTime);
            }

        }

        public virtual void Draw(GameTime gameTime, SpriteBatch sb)
        {
            if(_DrawBg)
            {
                // The background is stretched over the whole map rectangle first, so tiles are
                // drawn over it.
                sb.Draw(_bgTexture, _rect, Color.White);
            }
            if (_DrawBgTiles)
            {
                for (int i = 0; i < BGTiles.Count; i++)
                {
                    BGTiles[i].Draw(sb, gameTime);
                }
            }

        }
    }
}
