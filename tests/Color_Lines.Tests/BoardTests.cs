/*
 * Tests the Color Lines board through its public calls. Each test starts from an empty 9 by 9
 * field with three previews, places balls with AddObject and moves them with Tap and Move, the way
 * input would. It then reads cells, score, previews and save data back. xUnit creates a new
 * instance of the class for each fact, so every test gets a fresh board and nothing carries over
 * between tests.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Color_Lines.gamefield;
using Microsoft.Xna.Framework;
using PhantomEngine2D.Map2D;
using Xunit;
using static Color_Lines.Tests.GameFixture;

namespace Color_Lines.Tests
{
    /// <summary>
    /// The board rules, driven as GameScreen drives the field: a press and a release on cells,
    /// then updates until the move ends.
    /// </summary>
    public class BoardTests
    {
        /// <summary>
        /// The field maps 9 by 9 cells onto a 480-pixel square that starts 100 pixels down, so a
        /// point above y 100 lies off the board.
        /// </summary>
        readonly ColorLines_GameField board = new ColorLines_GameField(9, 9, null, null, new Rectangle(0, 100, 480, 480));

        public BoardTests()
        {
            // Clears all 81 cells, so only the balls a test adds are on the board.
            for (int x = 0; x < 9; x++)
                for (int y = 0; y < 9; y++)
                    board.DeleteObject(x, y);
            // Previews are (id, x, y): ids 1, 2 and 3 wait in column 8 at rows 0, 4 and 8.
            Previews((1, 8, 0), (2, 8, 4), (3, 8, 8));
        }

        void Previews(params (int id, int x, int y)[] previews)
        {
            // Each preview is written as three Int32 values, id then x then y, the same layout the
            // non-scoring move test reads back from SaveNextIds.
            var ms = new MemoryStream();
            var writer = new BinaryWriter(ms);
            foreach (var (id, x, y) in previews)
            {
                writer.Write(id);
                writer.Write(x);
                writer.Write(y);
            }
            board.LoadNextIds(ms);
        }

        void Add(int id, params (int x, int y)[] cells)
        {
            foreach (var (x, y) in cells)
                board.AddObject(id, x, y);
        }

        /// <summary>
        /// A press and a release on the same cell make one touch.
        /// </summary>
        void Tap(int x, int y)
        {
            board.MouseDown(Cell(x, y));
            board.MouseUp(Cell(x, y));
        }

        /// <summary>
        /// The first tap selects the ball and the second picks the target; 150 updates are given
        /// for the move to finish before anything is checked.
        /// </summary>
        void Move(int fromX, int fromY, int toX, int toY)
        {
            Tap(fromX, fromY);
            Tap(toX, toY);
            for (int i = 0; i < 150; i++)
                board.Update(Frame);
        }

        /// <summary>
        /// Counts occupied cells; index i stands for column i % 9 and row i / 9, so i = 10 is cell
        /// (1, 1).
        /// </summary>
        int Balls => Enumerable.Range(0, 81).Count(i => board.IsBisyByObject(i % 9, i / 9));

        [Fact]
        public void A_ball_moves_along_the_shortest_free_path_to_the_tapped_cell()
        {
            // Column 1 is blocked in rows 0 to 2, so the ball at (0, 0) can reach (2, 0) only by
            // going round the wall, yet it must end there.
            Add(1, (0, 0));
            Add(2, (1, 0), (1, 1), (1, 2));
            Move(0, 0, 2, 0);
            Assert.Equal(0, board.GetObjectIdByMapPos(0, 0));
            Assert.Equal(1, board.GetObjectIdByMapPos(2, 0));

            var small = new ColorLines_GameField(9, 9, null, null, new Rectangle(0, 0, 90, 90));
            new ColorLines_GameField(9, 9, null, null, new Rectangle(0, 0, 540, 540));
            for (int x = 0; x < 9; x++)
                for (int y = 0; y < 9; y++)
                    small.DeleteObject(x, y);
            // With 90 pixels over 9 cells each cell is 10 pixels wide, so (5, 5) lies in cell (0,
            // 0) and (15, 5) in cell (1, 0).
            small.AddObject(1, 0, 0);
            foreach (var at in new[] { new Point(5, 5), new Point(15, 5) })
            {
                small.MouseDown(at);
                small.MouseUp(at);
            }
            for (int i = 0; i < 150; i++)
                small.Update(Frame);
            Assert.Equal(1, small.GetObjectIdByMapPos(1, 0));
        }

        [Fact]
        public void An_unreachable_cell_an_empty_cell_and_a_tap_outside_change_nothing()
        {
            // The ball at (0, 0) is walled in by (1, 0) and (0, 1), so (5, 5) cannot be reached.
            Add(1, (0, 0));
            Add(2, (1, 0), (0, 1));
            int premoves = 0;
            board.OnPremove += data => premoves++;
            // A save taken before the taps must match one taken after, byte for byte, and no
            // premove may be reported.
            byte[] before = board._save().ToArray();

            Move(0, 0, 5, 5);
            Tap(4, 4);
            // (240, 50) lies above the board, which begins at y 100.
            board.MouseDown(new Point(240, 50));
            board.MouseUp(new Point(240, 50));
            for (int i = 0; i < 50; i++)
                board.Update(Frame);
            // Cell (9, 0) is off the board, so deleting there must change nothing, while adding at
            // (0, 9) must throw exactly System.Exception.
            board.DeleteObject(9, 0);
            Assert.Throws<System.Exception>(() => board.AddObject(1, 0, 9));

            Assert.Equal(before, board._save().ToArray());
            Assert.Equal(0, premoves);
        }

        [Fact]
        public void Five_in_a_row_clear_and_score_five_and_the_previews_stay()
        {
            // Row 3 holds four 4s with a gap at x 4; moving the 4 from (5, 0) into the gap makes
            // five, which leaves only the 6 at (7, 7).
            Add(4, (0, 3), (1, 3), (2, 3), (3, 3), (5, 0));
            Add(6, (7, 7));
            Move(5, 0, 4, 3);
            Assert.Equal(5, board.GetScore);
            Assert.Equal(1, Balls);
            // A scoring move keeps the preview at (8, 0) waiting, so that cell stays empty.
            Assert.Equal(0, board.GetObjectIdByMapPos(8, 0));
        }

        [Fact]
        public void A_diagonal_of_six_scores_twelve_and_crossing_lines_merge_into_one_group()
        {
            // After the move, six 5s lie on the main diagonal; the board is expected to score 12
            // for them.
            Add(5, (0, 0), (1, 1), (2, 2), (3, 3), (4, 4), (6, 0));
            Move(6, 0, 5, 5);
            Assert.Equal(12, board.GetScore);
            Assert.Equal(0, Balls);

            // Row 4 from x 0 to 3 and column 4 from y 5 to 8 meet at (4, 4), so the move lays a
            // cross of 5 + 5 - 1 = 9 balls, scored as one group worth 45.
            Add(3, (0, 4), (1, 4), (2, 4), (3, 4), (4, 5), (4, 6), (4, 7), (4, 8), (6, 0));
            Move(6, 0, 4, 4);
            Assert.Equal(12 + 9 * 5, board.GetScore);
            Assert.Equal(0, Balls);
        }

        [Fact]
        public void A_move_that_scores_nothing_drops_the_previews_and_draws_new_ones()
        {
            Add(7, (0, 0));
            // The move scores nothing, so the three previews drop onto the board: the moved ball
            // plus three makes four.
            Move(0, 0, 0, 5);
            Assert.Equal(new[] { 1, 2, 3 }, new[] { board.GetObjectIdByMapPos(8, 0), board.GetObjectIdByMapPos(8, 4), board.GetObjectIdByMapPos(8, 8) });
            Assert.Equal(4, Balls);
            // The new previews are read back as id, x, y triples; each id must match _nextid and
            // each cell must be free.
            var next = new BinaryReader(new MemoryStream(board.SaveNextIds().ToArray()));
            for (int i = 0; i < 3; i++)
            {
                Assert.Equal(board._nextid[i], next.ReadInt32());
                Assert.False(board.IsBisyByObject(next.ReadInt32(), next.ReadInt32()));
            }
            Assert.Equal(0, board.GetScore);
        }

        [Fact]
        public void Lines_that_the_dropped_previews_complete_clear_and_score()
        {
            // Four 1s sit in row 0 with preview id 1 at (8, 0); the non-scoring move drops that
            // preview, which completes five, and the clear must also be reported through
            // OnScoreChanged.
            Add(1, (4, 0), (5, 0), (6, 0), (7, 0));
            Add(2, (0, 8));
            long reported = -1;
            board.OnScoreChanged += score => reported = score;
            Move(0, 8, 0, 7);
            Assert.Equal(5, board.GetScore);
            Assert.Equal(5, reported);
            Assert.Equal(0, board.GetObjectIdByMapPos(8, 0));
        }

        [Fact]
        public void The_path_finder_returns_the_shortest_four_way_path_or_null()
        {
            // A nonzero cell is a wall; column 4 is walled from row 0 to 7, leaving a gap only at
            // row 8.
            var field = new int[9, 9];
            for (int y = 0; y < 8; y++)
                field[4, y] = 1;
            List<Point> path = new PathFinderAStar().FindPath(field, new Point(0, 0), new Point(8, 0));
            Assert.Equal(new Point(0, 0), path.First());
            Assert.Equal(new Point(8, 0), path.Last());
            // The path must go down 8, across 8 and up 8 cells: 24 steps, or 25 points counting
            // the start.
            Assert.Equal(8 + 8 + 8 + 1, path.Count);
            Assert.All(path.Zip(path.Skip(1)), step => Assert.Equal(1, System.Math.Abs(step.First.X - step.Second.X) + System.Math.Abs(step.First.Y - step.Second.Y)));
            Assert.All(path.Skip(1), p => Assert.Equal(0, field[p.X, p.Y]));

            // Closing the gap leaves no route, and FindPath gives null.
            field[4, 8] = 1;
            Assert.Null(new PathFinderAStar().FindPath(field, new Point(0, 0), new Point(8, 0)));
        }
    }
}
