/*
 * Base object that also reports its map coordinates separately and as a Point.
 */
using Microsoft.Xna.Framework;
using PhantomEngine2D.BaseObjects;

namespace PhantomEngine2D.Map2D;

public interface ITile : IBaseObject
{
   int X_On_Map { get; }
   int Y_On_Map { get; }
   Point PosOnMap { get; }
}
