/*
 * Contract for a tile map: background textures, map generation by tile counts, placing objects by
 * id, occupancy and mouse-to-tile lookup, update and draw.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace PhantomEngine2D.Map2D;

public interface IBaseMap2D
{
   Rectangle SetRect { set; }

   void SetBgTexture(Texture2D t);
   void SetBgTileTexture(Texture2D t);
   Vector2 GetMapPos();
   void GenerateNewMap(int XCount, int YCount);

   void AddObject(int id, int X_Pos_On_Map, int Y_Pos_On_Map);
   bool IsBisyByObject(int X_Pos_On_Map, int Y_Pos_On_Map);
   Point GetTileNumberUnderMouse(Vector2 pos);
   void Update(GameTime gameTime);
   void Draw(GameTime gameTime, SpriteBatch sb);
}
