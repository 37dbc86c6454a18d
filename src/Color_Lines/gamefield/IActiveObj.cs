/*
 * Contract exposing only a read-only IsFading flag for game field objects.
 */
namespace Color_Lines.gamefield;

interface IActiveObj
{
    bool IsFading { get; }


}
