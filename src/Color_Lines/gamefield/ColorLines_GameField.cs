/*
 * Runs a Color Lines board on top of the base tile map. Balls of seven colours sit in cells; the
 * player picks one with MouseDown and sends it with MouseUp, and an A* path both checks that the
 * target is reachable and drives the MoveableOb animation. When that animation finishes,
 * MoveableOb_OnFinish places the ball, repeatedly removes and scores the longest run of five or
 * more found by GetMatches, and only when nothing was removed drops the three previewed tiles and
 * generates new ones. The map cells, score and NextTiles together form the state captured for undo
 * through _save, _saveScore and SaveNextIds, and restored by LoadUndo.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PhantomEngine2D;
using PhantomEngine2D.InputManagers;
using PhantomEngine2D.Map2D;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.IO;


namespace Color_Lines.gamefield
{
    /// <summary>
    /// Colour ids stored in the map run from 1 to Colors.Length, while a map value of 0 marks an
    /// empty cell; getAllFreeCells and GetMatches rely on that to tell free cells from occupied
    /// ones.
    /// </summary>
    class ColorLines_GameField : BaseMap2D
    {

        /// <summary>
        /// Points gained so far; raised only inside MoveableOb_OnFinish and overwritten by
        /// _LoadScore.
        /// </summary>
        private long score;
        public delegate void OnScoreChangedEvenHandler(long Score);
        public delegate void OnGameFinishEvenHandler(long FinalScore);
        public event OnScoreChangedEvenHandler OnScoreChanged;
        public event OnGameFinishEvenHandler OnGameFinish;
        public delegate void OnPreMoveHandler(UndoGameSaveData data);
        public event OnPreMoveHandler OnPremove;
        /// <summary>
        /// Read-only view of score; the empty setter discards any value assigned to it.
        /// </summary>
        public long GetScore { get { return score; } private set { } }
        /// <summary>
        /// Marker tiles for the cells of the current path, built in MouseUp and cleared when the
        /// move ends or an undo is loaded.
        /// </summary>
        private List<ActiveObj> hightlightpath = new List<ActiveObj>();
        /// <summary>
        /// Preview tiles for the balls that drop after a move with no clear; each carries its
        /// colour id and target cell and is kept in step with _nextid.
        /// </summary>
        protected List<ActiveObj> NextTiles = new List<ActiveObj>();
        /// <summary>
        /// Balls removed by the last move, kept only so they can fade out on screen; the list is
        /// cleared at the start of each move resolution.
        /// </summary>
        private List<FadeOutObj> fadeOutObjs = new List<FadeOutObj>();

        public Color[] Colors
        {
            get { return _colors; }
            private set { }
        }
        /// <summary>
        /// Palette indexed by colour id minus one, so ids must stay in 1..7 wherever a sprite
        /// colour is looked up.
        /// </summary>
        private Color[] _colors = new Color[] { Color.DarkRed, Color.DarkOrange, Color.Yellow, Color.Green, Color.LightSkyBlue, Color.Blue, Color.Violet };
        /// <summary>
        /// Passed to each new ActiveObj; it is switched to false only while MoveableOb_OnFinish
        /// places the arriving ball, so every other sprite is created with true.
        /// </summary>
        private bool fadeobjoncreate = true;

        /// <summary>
        /// Builds the move sprite at the map origin and seeds the board with five balls: three of
        /// one colour, the first two of them adjacent, plus two of random colours. It then
        /// generates the first previews.
        /// </summary>
        public ColorLines_GameField(int XCount, int YCount, Texture2D BgTex, Texture2D BgTileTex,Rectangle rect)
            : base(XCount, YCount, BgTex, BgTileTex, rect)
        {


            SeletedDrawRectangle = new Rectangle(0, 0, (int)tilewidth, (int)tileheight); 
            MoveableOb = new MoveableOb(GetMapPosPoint().X, GetMapPosPoint().Y, ContentData.tile, (int)tilewidth, (int)tileheight);
            MoveableOb.OnFinish += this.MoveableOb_OnFinish;
            score = 0;
            // The upper bound of Random.Next is exclusive, so with seven colours id falls in 1..7.
            int id = Commons.r.Next(1, _colors.Length + 1);

            // Keeping the first ball at least two cells from each edge leaves room for a
            // neighbour; for example, on a 9 by 9 board X and Y lie in 2..6.
            int X = Commons.r.Next(2, MapSizeInCells.X - 2);
            int Y = Commons.r.Next(2, MapSizeInCells.Y - 2);
            AddObject(id, X, Y);
            do
            {
                // Each try picks a cell within one step of the last tried cell in both axes, so
                // the search drifts from the first ball until it lands on an empty cell.
                X = Commons.r.Next(X - 1, X + 2);
                Y = Commons.r.Next(Y - 1, Y + 2);
            } while (IsBisyByObject(X, Y));
            AddObject(id, X, Y);

            do
            {
                // The third ball of the same colour goes to any empty cell, found by rejection
                // sampling.
                X = Commons.r.Next(MapSizeInCells.X);
                Y = Commons.r.Next(MapSizeInCells.Y);
            } while (IsBisyByObject(X, Y));
            AddObject(id, X, Y);
            for (int i = 0; i < 2; i++)
            {
                id = Commons.r.Next(1, _colors.Length + 1);
                do
                {
                    X = Commons.r.Next(MapSizeInCells.X);
                    Y = Commons.r.Next(MapSizeInCells.Y);
                } while (IsBisyByObject(X, Y));
                AddObject(id, X, Y);
            }

            // Previews are generated after the five starting balls exist, so they are placed among
            // the cells still free.
            GenNextIds();
        }
        /// <summary>
        /// Records id in the base map and adds a matching coloured sprite, whose position is offset
        /// by the map's position on screen.
        /// </summary>
        public override void AddObject(int id, int X_Pos_On_Map, int Y_Pos_On_Map)
        {
            base.AddObject(id, X_Pos_On_Map, Y_Pos_On_Map);
            ActiveObj obj = new ActiveObj(fadeobjoncreate, X_Pos_On_Map, Y_Pos_On_Map, ContentData.tile, (int)tileheight, (int)tilewidth, id);
            obj.Color = this._colors[id - 1];
            obj.Pos += GetMapPos();
            activeObjects.Add(obj);
        }
        /// <summary>
        /// Restores previews from a stream written by SaveNextIds: three triples of Int32 values
        /// for id, x and y.
        /// </summary>
        public void LoadNextIds(MemoryStream memoryStream)
        {
            // Reads from a copy so the caller's stream is not consumed; WriteTo copies the whole
            // buffer whatever its Position, and the original is rewound to 0 for any later reader.
            MemoryStream stream = new MemoryStream();
            memoryStream.WriteTo(stream);
            stream.Position = 0;
            BinaryReader binaryReader = new BinaryReader(stream);
            memoryStream.Position = 0;
            NextTiles.Clear();

            try
            {
                for (int i = 0; i < _nextid.Length; i++)
                {
                    int id = binaryReader.ReadInt32();
                    int x = binaryReader.ReadInt32();
                    int y = binaryReader.ReadInt32();
                    _nextid[i] = id;
                    ActiveObj obj = new ActiveObj(fadeobjoncreate, x, y, ContentData.nexttile, (int)tileheight, (int)tilewidth, id);
                    obj.Color = this._colors[id - 1];
                    obj.Pos += GetMapPos();
                    NextTiles.Add(obj);
                }
            }
            catch (System.Exception)
            {
                // A short or empty stream makes ReadInt32 throw; GenNextIds then clears any
                // previews already read and generates a fresh set.
                GenNextIds();
            }
        }
        /// <summary>
        /// Writes each preview as id, x and y Int32 values, 12 bytes per tile, and returns the
        /// stream unrewound, which LoadNextIds handles through WriteTo.
        /// </summary>
        public MemoryStream SaveNextIds()
        {
            MemoryStream memoryStream = new MemoryStream();
            BinaryWriter binaryWriter = new BinaryWriter(memoryStream);
            for (int i = 0; i < NextTiles.Count; i++)
            {
                binaryWriter.Write(NextTiles[i].Id);
                binaryWriter.Write(NextTiles[i].X_On_Map);
                binaryWriter.Write(NextTiles[i].Y_On_Map);
            }
            return memoryStream;
        }
        /// <summary>
        /// Colour ids of the upcoming previews; its length of three fixes how many previews
        /// GenNextIds and LoadNextIds produce.
        /// </summary>
        public int[] _nextid = new int[3];
        /// <summary>
        /// Replaces all previews with new random colours, each placed at a cell chosen by
        /// GenNextTile.
        /// </summary>
        private void GenNextIds()
        {
            NextTiles.Clear();
            for (int i = 0; i < _nextid.Length; i++)
            {
                int id = Commons.r.Next(1, _colors.Length + 1);
                _nextid[i] = id;
                GenNextTile(id);
            }
        }
        /// <summary>
        /// Collects every cell whose map value is 0, scanning column by column.
        /// </summary>
        private List<Point> getAllFreeCells()
        {
            List<Point> temp = new List<Point>();
            for (int i = 0; i < MapSizeInCells.X; i++)
            {
                for (int k = 0; k < MapSizeInCells.Y; k++)
                {

                    if ((map2d[i, k] == 0))
                    {
                        temp.Add(new Point(i, k));
                    }

                }
            }
            return temp;
        }
        public int GetFreeCellCount()
        {
            return getAllFreeCells().Count;
        }
        /// <summary>
        /// Adds one preview of colour id at a random free cell and returns true, or returns false
        /// without adding anything when no cell is free.
        /// </summary>
        private bool GenNextTile(int id)
        {
            int count = GetNumFreeCells();

            if (count > 0)
            {
                List<Point> temp = getAllFreeCells();


                int index = Commons.r.Next(temp.Count);
                Point pos = temp[index];

                // A cell not already used by another preview is required only when there are more
                // free cells than previews; otherwise retrying might never succeed, so overlap is
                // accepted. For example, with 2 free cells and 2 previews placed, the third may
                // share a cell.
                if (count > NextTiles.Count)
                {
                    bool repeat = false;
                    // Rejection sampling: draws again from the free list until no existing preview
                    // sits on the chosen cell.
                    do
                    {
                        repeat = false;
                        foreach (ActiveObj obj in NextTiles)
                        {
                            if (obj.PosOnMap.X == pos.X && obj.PosOnMap.Y == pos.Y)
                            {
                                repeat = true;
                            }
                        }

                        if (repeat)
                        {

                            pos = temp[Commons.r.Next(temp.Count)];

                        }
                    } while (repeat);
                }




                ActiveObj o = new ActiveObj(fadeobjoncreate, pos.X, pos.Y, ContentData.nexttile, (int)tileheight, (int)tilewidth, id);
                o.Color = this._colors[id - 1];
                o.Pos += GetMapPos();
                NextTiles.Add(o);
                return true;
            }
            else return false;
        }
        /// <summary>
        /// Turns each preview into a real ball. A preview whose cell has since been taken, for
        /// example by the ball just moved, goes to a random empty cell instead, and once the board
        /// is full the remaining previews are skipped.
        /// </summary>
        private void DropNextTiles()
        {
            foreach (ActiveObj tile in NextTiles)
            {
                int x = tile.X_On_Map;
                int y = tile.Y_On_Map;
                if (GetNumFreeCells() > 0)
                {
                    if (IsBisyByObject(x, y))
                    {
                        do
                        {
                            x = Commons.r.Next(MapSizeInCells.X);
                            y = Commons.r.Next(MapSizeInCells.Y);
                        } while (IsBisyByObject(x, y));
                    }
                    AddObject(tile.Id, x, y);
                }
            }
            // Previews are consumed here, so GenNextIds must follow before the next set can be
            // shown.
            NextTiles.Clear();

        }

        /// <summary>
        /// Resolves a move when the animation ends: places the ball and clears lines, then either
        /// keeps the previews back after a clear or drops them when nothing was cleared.
        /// </summary>
        private void MoveableOb_OnFinish(object sender)
        {

            hightlightpath.Clear();
            // The arriving ball is created with false; the flag is set back to true after the
            // clearing loop.
            fadeobjoncreate = false;
            AddObject(SelectedID, finishCell.X, finishCell.Y);
            CellIsSelected = false;

            // Fading balls from the previous move are discarded here.
            fadeOutObjs.Clear();
            int objcount = 0;
            bool premove = true;
            // Each pass removes only the single longest run that GetMatches reports, so the loop
            // repeats until the longest run is under five; two separate lines of five take two
            // passes.
            do
            {
                objcount = 0;
                List<LineCell> data = GetMatches();

                if (data != null)
                {
                    if (data.Count >= 5)
                    {
                        foreach (LineCell p in data)
                        {
                            FadeOutObj obj = new FadeOutObj(p.pos.X, p.pos.Y, ContentData.tile, (int)tileheight, (int)tilewidth, p.id);
                            obj.Color = _colors[(p.id) - 1];
                            obj.Pos += GetMapPos();
                            fadeOutObjs.Add(obj);
                            DeleteObject(p.pos);
                        }

                        // Each clear scores n*(n-4) for n balls, so 5 balls give 5, 6 give 12 and
                        // 7 give 21.
                        score += (data.Count) * (data.Count - 4);

                        if (OnScoreChanged != null)
                        {
                            OnScoreChanged.Invoke(score);
                        }

                        // Any clear in this loop means no previews drop this turn.
                        premove = false;
                    }
                    objcount = data.Count;
                }
            } while (objcount >= 5);
            fadeobjoncreate = true;
            // Only a move that cleared nothing makes the previews fall. New previews are then
            // generated, and any lines the dropped balls formed are cleared and scored with the
            // same formula.
            if (premove)
            {
                DropNextTiles();
                GenNextIds();
                do
                {
                    objcount = 0;
                    List<LineCell> data2 = GetMatches();

                    if (data2 != null)
                    {
                        if (data2.Count >= 5)
                        {
                            foreach (LineCell p in data2)
                            {
                                FadeOutObj obj = new FadeOutObj(p.pos.X, p.pos.Y, ContentData.tile, (int)tileheight, (int)tilewidth, p.id);
                                obj.Color = _colors[(p.id) - 1];
                                obj.Pos += GetMapPos();
                                fadeOutObjs.Add(obj);
                                DeleteObject(p.pos);
                            }

                            score += (data2.Count) * (data2.Count - 4);

                        }

                        // Unlike in the first loop, the score event fires whenever GetMatches
                        // returns a run, even one too short to clear.
                        if (OnScoreChanged != null)
                        {
                            OnScoreChanged.Invoke(score);
                        }

                        objcount = data2.Count;
                    }
                } while (objcount >= 5);
            }

            // A board with no free cell after resolution ends the game with the current score.
            if (GetNumFreeCells() == 0)
            {

                if (OnGameFinish != null)
                {
                    OnGameFinish.Invoke(score);
                }
            }
        }
        /// <summary>
        /// True from a MouseDown on a ball until the next MouseUp; while it is set, Draw renders a
        /// tile under the cursor.
        /// </summary>
        protected bool ismousedown = false;
        private Rectangle draggableRect;

        /// <summary>
        /// Selects the ball under pos. The call is ignored while a ball is moving, or when pos is
        /// off the board or over an empty cell.
        /// </summary>
        public void MouseDown(Point pos)
        {
            if (!MoveableOb.IsMoving)
            {
                Point mpos = GetTileNumberUnderMouse(pos);
                // A position off the board comes back as (-1, -1), which is what new Point(-1)
                // builds for the comparison.
                if (mpos != new Point(-1) && IsBisyByObject(mpos))
                {
                    SelectedCell = mpos;
                    CellIsSelected = true;
                    // Selection frame in screen pixels is the map origin plus the cell index times
                    // the tile size; cell (3, 2) with 40-pixel tiles at origin (100, 50) gives
                    // (220, 130).
                    SeletedDrawRectangle.X = GetMapPosPoint().X + (int)(mpos.X * tilewidth);
                    SeletedDrawRectangle.Y = GetMapPosPoint().Y + (int)(mpos.Y * tileheight);
                    // The sprite at the selected cell supplies the colour for both the move
                    // animation and the drag tile.
                    IActiveObject t = activeObjects.Where(o => o.PosOnMap == SelectedCell).FirstOrDefault();
                    MoveableOb.Color = t.Color;
                    SelectedID = GetObjectIdByMapPos(SelectedCell.X, SelectedCell.Y);
                    ismousedown = true;
                    draggableRect.Width = (int)tilewidth;
                    draggableRect.Height = (int)tileheight;

                    // Centres the drag tile on the cursor, and Update keeps recentring it each
                    // frame.
                    draggableRect.X = pos.X - draggableRect.Width / 2;
                    draggableRect.Y = pos.Y - draggableRect.Height / 2;
                    draggablecolor = t.Color;
                }


            }
        }
        Color draggablecolor = Color.White;
        /// <summary>
        /// On release over an empty, reachable cell, this snapshots the game for undo, shows the
        /// path and starts the move. The ball leaves the map at once and is added again in
        /// MoveableOb_OnFinish.
        /// </summary>
        public void MouseUp(Point pos)
        {
            // The drag display ends on every release, even when nothing moves.
            ismousedown = false;
            if (!MoveableOb.IsMoving)
            {

                Point mpos = GetTileNumberUnderMouse(pos);

                if (mpos != new Point(-1))
                {
                    if (CellIsSelected)
                    {
                        if (!IsBisyByObject(mpos))
                        {


                            // A null path leaves the selection in place, so another target can be
                            // tried.
                            List<Point> path = PathFinder.FindPath(map2d, SelectedCell, mpos);
                            if (path != null)
                            {
                                // The snapshot is taken before any change, so undo restores the
                                // ball at SelectedCell; it is only built when a handler is
                                // attached.
                                if (OnPremove != null)
                                {
                                    UndoGameSaveData data = new UndoGameSaveData(_save(), _saveScore(), SaveNextIds());

                                    OnPremove.Invoke(data);
                                }
                                foreach (Point p in path)
                                {
                                    // Each path cell gets a marker tile drawn with the highlight
                                    // texture.
                                    ActiveObj o = new ActiveObj(fadeobjoncreate, p.X, p.Y, ContentData.highlightpath, (int)tileheight, (int)tilewidth, 1);
                                    o.Pos += GetMapPos();
                                    hightlightpath.Add(o);
                                }
                                MoveableOb.MoveToPath(path.ToArray());
                                // The ball is removed from its source cell now, and finishCell
                                // records where MoveableOb_OnFinish re-adds it with SelectedID.
                                DeleteObject(SelectedCell.X, SelectedCell.Y);
                                finishCell = mpos;
                                CellIsSelected = false;
                            }





                        }
                    }
                }
            }
        }
        /// <summary>
        /// One ball in a candidate line: its cell and its colour id, where 0 stands for an empty
        /// cell.
        /// </summary>
        struct LineCell
        {
            public LineCell(Point pos, int id)
            {
                this.pos = pos;
                this.id = id;
            }
            public Point pos;
            public int id;
        }
        /// <summary>
        /// Two cells count as the same when both position and id match, so the Union in
        /// linesCombine counts a shared crossing cell once; equal struct values also give equal
        /// default hashes.
        /// </summary>
        class LineCellComparer : IEqualityComparer<LineCell>
        {

            public bool Equals(LineCell p1, LineCell p2)
            {
                if (p1.id == p2.id && p1.pos == p2.pos)
                {
                    return true;
                }
                else return false;
            }

            // If Equals() returns true for a pair of objects
            // then GetHashCode() must return the same value for these objects.

            public int GetHashCode(LineCell p)
            {
                return p.GetHashCode();
            }
        }
        /// <summary>
        /// Returns the longest same-colour run on the board, possibly merged with runs that cross
        /// it, or null when no non-empty run exists. The result may be shorter than five, so
        /// callers check its length.
        /// </summary>
        private List<LineCell> GetMatches()
        {
            // Vertical runs come first: in each column a new run starts whenever the id changes,
            // so empty stretches also form runs, with id 0.
            List<List<LineCell>> lines = new List<List<LineCell>>();
            for (int i = 0; i < MapSizeInCells.X; i++)
            {
                lines.Add(new List<LineCell>() { new LineCell(new Point(i, 0), GetObjectIdByMapPos(i, 0)) });
                for (int k = 1; k < MapSizeInCells.Y; k++)
                {
                    List<LineCell> last_line = lines[lines.Count - 1];
                    if (last_line[last_line.Count - 1].id == GetObjectIdByMapPos(i, k))
                    {
                        last_line.Add(new LineCell(new Point(i, k), GetObjectIdByMapPos(i, k)));
                    }
                    else
                    {
                        lines.Add(new List<LineCell>() { new LineCell(new Point(i, k), GetObjectIdByMapPos(i, k)) });
                    }
                }
            }

            // Horizontal runs are built the same way along each row.
            for (int i = 0; i < (MapSizeInCells.Y); i++)
            {

                lines.Add(new List<LineCell>() { new LineCell(new Point(0, i), GetObjectIdByMapPos(0, i)) });
                for (int k = 1; k < MapSizeInCells.X; k++)
                {
                    List<LineCell> last_line = lines[lines.Count - 1];
                    if (last_line[last_line.Count - 1].id == GetObjectIdByMapPos(k, i))
                    {
                        last_line.Add(new LineCell(new Point(k, i), GetObjectIdByMapPos(k, i)));
                    }
                    else
                    {
                        lines.Add(new List<LineCell>() { new LineCell(new Point(k, i), GetObjectIdByMapPos(k, i)) });
                    }
                }
            }
            //DIAGONAL
            for (int j = 0; j < MapSizeInCells.Y; j++)
            {
                // A down-right diagonal starts at every cell, so the shorter tails of a long
                // diagonal are listed too; they never beat the full diagonal for length.
                for (int i = 0; i < MapSizeInCells.X; i++)
                {
                    lines.Add(new List<LineCell>() { new LineCell(new Point(i, j), GetObjectIdByMapPos(i, j)) });
                    List<LineCell> last_line = lines[lines.Count - 1];

                    GetDiagonalRowDown(last_line);
                }
            }
            for (int j = 0; j < MapSizeInCells.Y; j++)
            {
                // Up-right diagonals are built the same way, with y decreasing as x grows.
                for (int i = 0; i < MapSizeInCells.X; i++)
                {
                    lines.Add(new List<LineCell>() { new LineCell(new Point(i, j), GetObjectIdByMapPos(i, j)) });
                    List<LineCell> last_line = lines[lines.Count - 1];

                    GetDiagonalRowUp(last_line);
                }
            }

            // Drops runs of empty cells; iterating backwards keeps RemoveAt from shifting entries
            // not yet visited.
            for (int i = lines.Count - 1; i >= 0; i--)
            {
                List<LineCell> temp = lines[i];

                if (temp[0].id == 0)
                {
                    lines.RemoveAt(i);

                }
            }

            // Merging step: a run of five or more is unioned with other runs of at least two that
            // share a cell of the same colour, so crossing lines are cleared together. For
            // example, a row of 5 and a column of 3 meeting at one cell can give 7 cells and 7*3 =
            // 21 points.
            if (lines.Count > 1)
            {


                bool firstadded = false;
                bool secondadded = false;


                List<List<LineCell>> sorted = new List<List<LineCell>>();
                sorted.AddRange(lines);
                List<LineCell> bestmerged = new List<LineCell>();

                int downmax = sorted.Count;
                for (int index = 0; index < downmax - 1; index++)
                {
                    List<LineCell> merged = new List<LineCell>();
                    List<LineCell> a = sorted[index];
                    merged.AddRange(a);
                    if (a.Count >= 5)
                    {

                        int upindex = 0;
                        int upmax = downmax - 1;
                        for (; upindex < upmax; upindex++)
                        {
                            if (index == upindex)
                            {
                                continue;
                            }
                            List<LineCell> b = sorted[upindex];


                            if (b.Count < 2)
                            {
                                continue;
                            }

                            foreach (LineCell o in a)
                            {
                                foreach (LineCell k in b)
                                {
                                    if (o.id == k.id && o.pos == k.pos)
                                    {
                                        merged = linesCombine(merged, b);
                                        secondadded = true;
                                    }


                                }
                            }


                        }
                    }
                    // Only merged sets larger than five compete, and the largest is appended as
                    // one more candidate for the final pick.
                    if (secondadded)
                    {
                        if (merged.Count > 5)
                        {
                            if (bestmerged.Count < merged.Count)
                            {
                                bestmerged = merged;
                                firstadded = true;
                            }
                        }
                    }


                }
                if (firstadded)
                {
                    lines.Add(bestmerged);
                }
            }

            // The final pick is the longest run with a colour; a merged set wins over its own
            // parts because it contains them.
            if (lines.Count > 0)
            {
                List<LineCell> max = new List<LineCell>();
                for (int i = 0; i < lines.Count; i++)
                {
                    List<LineCell> a = lines[i];
                    if (max.Count < a.Count && a[0].id > 0)
                    {
                        max = lines[i];
                    }
                }
                if (max[0].id > 0)
                {
                    return max;
                }
            }
            return null;
        }
        /// <summary>
        /// Set union of two runs under LineCellComparer, keeping the cells of a in order and then
        /// the cells of b not already present.
        /// </summary>
        private List<LineCell> linesCombine(List<LineCell> a, List<LineCell> b)
        {

            return a.Union(b, new LineCellComparer()).ToList();


        }
        /// <summary>
        /// Extends list recursively from its last cell toward (+1, +1) while the next cell is
        /// inside the map, occupied and of the same id. The list is filled in place and also
        /// returned.
        /// </summary>
        private List<LineCell> GetDiagonalRowDown(List<LineCell> list)
        {

            LineCell a = list[list.Count - 1];


            Point d = new Point(a.pos.X + 1, a.pos.Y + 1);
            if (IsInMap(d))
            {
                if (IsBisyByObject(d))
                {
                    if ((GetObjectIdByMapPos(d) == a.id))
                    {
                        LineCell x = new LineCell(d, GetObjectIdByMapPos(d));
                        list.Add(x);
                        GetDiagonalRowDown(list);
                    }
                }
            }
            return list;


        }
        /// <summary>
        /// Works like GetDiagonalRowDown but steps toward (+1, -1).
        /// </summary>
        private List<LineCell> GetDiagonalRowUp(List<LineCell> list)
        {
            LineCell a = list[list.Count - 1];
            Point d = new Point(a.pos.X + 1, a.pos.Y - 1);
            if (IsInMap(d))
            {
                if (IsBisyByObject(d))
                {
                    if ((GetObjectIdByMapPos(d) == a.id))
                    {
                        LineCell x = new LineCell(d, GetObjectIdByMapPos(d));
                        list.Add(x);
                        GetDiagonalRowUp(list);
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// Later draws cover earlier ones: balls, then path markers, previews and fading balls,
        /// then the selection frame, the moving ball and finally the dragged tile under the cursor.
        /// </summary>
        public override void Draw(GameTime gameTime, SpriteBatch sb)
        {
            base.Draw(gameTime, sb);
            foreach (IActiveObject o in activeObjects)
            {
                o.Draw(sb, gameTime);
            }
            foreach (ActiveObj o in hightlightpath)
            {
                o.Draw(sb, gameTime);
            }
            foreach (ActiveObj o in NextTiles)
            {
                o.Draw(sb, gameTime);
            }
            foreach (FadeOutObj o in fadeOutObjs)
            {
                o.Draw(sb, gameTime);
            }

            if (CellIsSelected)
            {
                sb.Draw(ContentData.redhightlight, SeletedDrawRectangle, Color.White);
            }

            if (MoveableOb.IsMoving)
            {

                MoveableOb.Draw(sb, gameTime);
            }

            if (ismousedown)
            {
                sb.Draw(ContentData.tile, draggableRect, draggablecolor);
            }
        }
        Point SelectedCell = Point.Zero;
        private bool CellIsSelected = false;
        private Rectangle SeletedDrawRectangle;
        private int SelectedID;
        private MoveableOb MoveableOb;
        PathFinderAStar PathFinder = new PathFinderAStar();
        Point finishCell = Point.Zero;

        /// <summary>
        /// Per-frame tick. Repositioning the drag tile here makes it follow the cursor. The move
        /// sprite is advanced only while it moves, and its subscribed OnFinish handler is where a
        /// move gets resolved.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
            Point mousepos = InputManager.MousePosition;
            draggableRect.X = mousepos.X - draggableRect.Width / 2;
            draggableRect.Y = mousepos.Y - draggableRect.Height / 2;
            foreach (IActiveObject o in activeObjects)
            {
                o.Update(gameTime);
            }
            foreach (ActiveObj o in NextTiles)
            {
                o.Update(gameTime);
            }
            foreach (FadeOutObj o in fadeOutObjs)
            {
                o.Update(gameTime);
            }
            if (MoveableOb.IsMoving)
            {
                MoveableOb.Update(gameTime);
            }
        }
        /// <summary>
        /// Writes score as a single 8-byte Int64 and returns the stream unrewound, which _LoadScore
        /// handles through WriteTo.
        /// </summary>
        public MemoryStream _saveScore()
        {
            MemoryStream memoryStream = new MemoryStream();
            BinaryWriter binaryWriter = new BinaryWriter(memoryStream);
            binaryWriter.Write(score);
            return memoryStream;

        }
        /// <summary>
        /// Reads the Int64 from a copy, rewinds the caller's stream and returns true; a short
        /// stream throws instead of returning false. OnScoreChanged is not raised here.
        /// </summary>
        public bool _LoadScore(MemoryStream memoryStream)
        {
            MemoryStream stream = new MemoryStream();
            memoryStream.WriteTo(stream);
            stream.Position = 0;
            BinaryReader binaryReader = new BinaryReader(stream);
            memoryStream.Position = 0;
            this.score = binaryReader.ReadInt64();
            return true;
        }
        /// <summary>
        /// After a successful base load the previews are regenerated, since this override reads
        /// only the map.
        /// </summary>
        public override bool _Load(MemoryStream memoryStream)
        {
            bool b = base._Load(memoryStream);
            if (b)
            {
                GenNextIds();
            }
            return b;
        }
        /// <summary>
        /// Restores an undo snapshot: stops the move, clears the path, loads the board and score,
        /// then replaces the generated previews with the saved ones. LoadNextIds must run last,
        /// because _Load itself regenerates previews.
        /// </summary>
        public void LoadUndo(UndoGameSaveData undo)
        {
            GenNextIds();
            this.MoveableOb.StopMove();
            this.hightlightpath.Clear();
            this._Load(undo.save);
            this._LoadScore(undo.score);
            this.LoadNextIds(undo.NextIds);
        }
    }

    /// <summary>
    /// A removed ball that fades out over about 1.5 seconds.
    /// </summary>
    class FadeOutObj : ActiveObject
    {
        float transperacy = 1.0f;
        public FadeOutObj(int X, int Y, Texture2D texture, int width, int height, int id)
            : base(X, Y, texture, width, height, id)
        {
        }
        bool changetrans = true;

        public bool IsFading
        {
            get { return changetrans; }
            private set { }
        }
        public Color Color
        {
            get { return this._color; }
            set { this._color = value; }
        }
        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
            if (changetrans == true)
            {
                // Transparency drops by elapsed milliseconds divided by 1500, so a 16 ms frame
                // removes about 0.0107. The colour is multiplied by the current value every frame,
                // so the dimming compounds, and the colour reaches zero once transparency is
                // clamped to 0.
                transperacy -= gameTime.ElapsedGameTime.Milliseconds / 1500.0f;
                if (transperacy < 0.0f)
                {
                    transperacy = 0.0f;
                    changetrans = false;
                }
                this._color = this._color * transperacy;
            }
        }
    }

    class MoveableOb : MovableBaseObject
    {
        public MoveableOb(int shiftX, int shiftY, Texture2D texture, int width, int height) : base(shiftX, shiftY, texture, width, height)
        {
            // Speed is ten tile diagonals; 30 by 40 tiles give a diagonal of 50 and a speed of
            // 500.
            this.SetMovingSpeed((float)Math.Sqrt(width * width + height * height) * 10);
        }
    }
}
