/*
 * Bundles three memory streams, the save, the score and the next ids, into one undo snapshot whose
 * references are fixed after construction.
 */
using System.IO;

namespace Color_Lines.gamefield;

class UndoGameSaveData
{
    public readonly MemoryStream save;
    public readonly MemoryStream score;
    public readonly MemoryStream NextIds;

    public UndoGameSaveData(MemoryStream save, MemoryStream score, MemoryStream nextids)
    {
        this.save = save;
        this.score = score;
        NextIds = nextids;
    }

}
